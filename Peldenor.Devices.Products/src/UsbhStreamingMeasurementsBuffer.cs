using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldenor.Devices.Products
{
    internal class UsbhStreamingMeasurementsBuffer
    {
        public const int MininumPacketSize = 6;
        public const int MaximumPacketSize = 10;

        private int minimumCapacity = 1;

        /// <summary>
        /// Initializes a new instance of the UsbhStreamingMeasurementsBuffer class.
        /// </summary>
        public UsbhStreamingMeasurementsBuffer(int capacity)
        {
            RawBuffer = new byte[capacity];
            minimumCapacity = Math.Max(1, capacity / MaximumPacketSize);
        }

        /// <summary>
        /// Gets the number of bytes in the raw buffer.
        /// </summary>
        public int Count
        {
            get { return DataEnd - DataStart; }
        }

        /// <summary>
        /// Gets the number of unused bytes in the raw buffer.
        /// </summary>
        public int CapacityRemaining
        {
            get { return RawBuffer.Length - DataEnd; }
        }

        /// <summary>
        /// Index of the first byte in the raw buffer that contains valid data.
        /// </summary>
        /// <remarks>
        /// While the buffer is filled with data, the index of the first byte may shift. This property
        /// is updated to represent the new index of that byte.
        /// </remarks>
        private int DataStart { get; set; }

        /// <summary>
        /// Index of the byte in the raw buffer immediately following the last valid byte.
        /// </summary>
        private int DataEnd { get; set; }

        /// <summary>
        /// Raw bytes from the UwTC read operation.
        /// </summary>
        private byte[] RawBuffer { get; set; }

        public void ClearBuffer()
        {
            DataStart = DataEnd = 0;
        }

        public int ReadFrom(Func<byte[], int, int, int> readFunc)
        {
            // Ensure that there is enough space in the buffer to read the maximum packet size.
            ShiftData(MaximumPacketSize);

            var readCount = readFunc(RawBuffer, DataEnd, CapacityRemaining);
            DataEnd += readCount;

            return readCount;
        }

        public void DiscardData(int count)
        {
            DataStart += count;
        }

        public IEnumerable<double> ParseMeasurements()
        {
            var packetStartBytes = new byte[] { 0xAA, 0x3B };

            int packetStart = RawBuffer.FindByteSequence(packetStartBytes, DataStart);
            while ((packetStart != -1) && ((packetStart + MininumPacketSize) <= DataEnd) && (Count > 0) && (packetStart < DataEnd))
            {
                float value;
                int bytesUsed;
                if (RawBuffer.TryParseUsbh3BPacket(packetStart, DataEnd - packetStart, out value, out bytesUsed))
                {
                    DataStart = packetStart + bytesUsed;

                    yield return value;
                }
                else
                {
                    if ((DataEnd - packetStart) < MaximumPacketSize)
                        break;

                    Tracing.DeviceSource.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 0, "Invalid packet (BS: {0}; BE: {1}; PS: {2}): {3}",
                        DataStart,
                        DataEnd,
                        packetStart,
                        string.Join(", ", RawBuffer.Skip(DataStart).Take(Count).Select(b => b.ToString("X2"))));
                    DataStart = packetStart + 1;
                }


                packetStart = RawBuffer.FindByteSequence(packetStartBytes, DataStart);
            }
        }

        private void ShiftData(int minCapacity)
        {
            if (Count == 0)
            {
                DataStart = DataEnd = 0;
                return;
            }

            if (CapacityRemaining < minCapacity)
            {
                if (Count < 32)
                {
                    for (int i = 0; i < Count; ++i)
                    {
                        RawBuffer[i] = RawBuffer[DataStart + i];
                    }
                }
                else
                {
                    Buffer.BlockCopy(RawBuffer, DataStart, RawBuffer, 0, Count);
                }

                DataEnd = Count;
                DataStart = 0;
            }
        }
    }
}
