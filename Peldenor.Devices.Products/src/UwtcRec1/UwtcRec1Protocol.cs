using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace Peldenor.Devices.Products.UwtcRec1
{
    public abstract class UwtcRec1Protocol : IDisposable
    {
        private Thread streamingThread;
        private ManualResetEvent stopStreamingEvent = new ManualResetEvent(false);

        public abstract event SerialDataReceivedEventHandler DataReceived;

        public abstract int BytesToRead { get; }

        public abstract bool IsOpen { get; }


        /// <summary>
        /// Reads a number of bytes from the SerialPort input buffer and writes data into the specified byte array at the specified offset location.
        /// </summary>
        /// <param name="buffer">The byte array bytes received from the port are saved to.</param>
        /// <param name="offset">The index of the byte array at which to start writing data.</param>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>The number of bytes read.</returns>
        public abstract int Read(byte[] buffer, int offset, int count);

        /// <summary>
        /// Occurs when data is received.
        /// </summary>
        public event EventHandler<UniversalWirelessDataReceived> WirelessDataReceived;

        public void StartListening()
        {
            stopStreamingEvent.Reset();
            streamingThread = new Thread(StreamingLoop);
            streamingThread.IsBackground = true;
            streamingThread.Start();
        }

        public void StopListening()
        {
            stopStreamingEvent.Set();
            streamingThread.Join(TimeSpan.FromSeconds(5));
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                stopStreamingEvent.Dispose();
            }
        }

        protected UwtcRec1Protocol()
        { }

        private static UniversalWirelessDataPacket ParsePacket7E(byte[] data)
        {
            int dataPtr = 0;
            
            // header should be one byte - 0x7E         
            if (data[dataPtr] != 0x7E)
            {
                throw new ArgumentException("Invalid packet - Header");
            }

            // length -- 2 bytes
            dataPtr++;
            var lengthBytes = new byte[2];
            Array.Copy(data, dataPtr, lengthBytes, 0, lengthBytes.Length);
            if (BitConverter.IsLittleEndian) Array.Reverse(lengthBytes);
            BitConverter.ToInt16(lengthBytes, 0);
            dataPtr += 2;

            var dataCheckSum = 0;

            // data type -- 1 byte
            dataCheckSum += data[dataPtr];
            dataPtr++;

            // destination address -- 2 bytes
            var destinationAddressBytes = new byte[2];
            Array.Copy(data, dataPtr, destinationAddressBytes, 0, destinationAddressBytes.Length);

            if (BitConverter.IsLittleEndian) Array.Reverse(destinationAddressBytes);

            // source address
            var address = BitConverter.ToInt16(destinationAddressBytes, 0);
            dataCheckSum += destinationAddressBytes.Sum(b => b);
            dataPtr += 2;

            // signal strength
            var signalStrength = data[dataPtr];
            dataCheckSum += data[dataPtr];

            // reserved
            dataPtr++;
            dataCheckSum += data[dataPtr];

            // device type - 1 byte
            dataPtr++;
            var deviceType = (UniversalWirelessDeviceType) data[dataPtr];
            dataCheckSum += data[dataPtr];

            // process value sign and magnitude - 2 byte
            dataPtr++;
            double probeValue;
            if (deviceType == UniversalWirelessDeviceType.Dpg409)
            {
                var probeValueBytes = new byte[4];
                Array.Copy(data, dataPtr, probeValueBytes, 0, probeValueBytes.Length);
                if (BitConverter.IsLittleEndian) Array.Reverse(probeValueBytes);
                probeValue = BitConverter.ToSingle(probeValueBytes, 0);
                dataCheckSum += probeValueBytes.Sum(b => b);
                dataPtr += probeValueBytes.Length;
            }
            else
            {
                var probeValueBytes = new byte[2];
                Array.Copy(data, dataPtr, probeValueBytes, 0, probeValueBytes.Length);
                if (BitConverter.IsLittleEndian) Array.Reverse(probeValueBytes);
                probeValue = BitConverter.ToInt16(probeValueBytes, 0);
                dataCheckSum += probeValueBytes.Sum(b => b);
                dataPtr += probeValueBytes.Length;
            }

            // ambient temperature is in degrees F
            var ambientTempBytes = new byte[2];
            Array.Copy(data, dataPtr, ambientTempBytes, 0, ambientTempBytes.Length);
            if (BitConverter.IsLittleEndian) Array.Reverse(ambientTempBytes);
            var ambientTemp = BitConverter.ToInt16(ambientTempBytes, 0) / 10.0;
            dataCheckSum += ambientTempBytes.Sum(b => b);
            dataPtr += ambientTempBytes.Length;

            // story as unsigned, but actually signed
            var batteryVoltageBytes = new byte[2];
            Array.Copy(data, dataPtr, batteryVoltageBytes, 0, batteryVoltageBytes.Length);
            if (BitConverter.IsLittleEndian) Array.Reverse(batteryVoltageBytes);
            var batteryVoltage = BitConverter.ToInt16(batteryVoltageBytes, 0);
            dataCheckSum += batteryVoltageBytes.Sum(b => b);
            dataPtr += batteryVoltageBytes.Length;

            // checksum
            dataCheckSum += data[dataPtr];

            if ((dataCheckSum & 0x00FF) != 0xFF)
            {
                throw new ArgumentException("Invalid Packet - Checksum");
            }

            return new UniversalWirelessDataPacket
                       {
                           Address = address, 
                           SignalStrength = signalStrength,
                           DeviceType = deviceType, 
                           ProcessValue = probeValue,
                           AmbientTemperatureF = ambientTemp,
                           BatteryMillivolts = batteryVoltage, 
                       };
        }

        private void StreamingLoop(object state)
        {       
            using (var dataReceivedEvent = new ManualResetEventSlim(false))
            {
                    
                SerialDataReceivedEventHandler dataReceivedHandler = (s, e) => dataReceivedEvent.Set();

                DataReceived += dataReceivedHandler;
                try
                { 
                    byte[] rawPacketData = new byte[1024];
    
                    var dataStart = 0;
                    var dataEnd = 0;
                    while (!stopStreamingEvent.WaitOne(0))
                    {
                        // a stop request ends the wait as data does
                        if (WaitHandle.WaitAny(new[] { dataReceivedEvent.WaitHandle, stopStreamingEvent }) != 0)
                            continue;

                        if (!IsOpen)
                            continue;

                        // 7E digi packet -ish, details in the user's manual 

                        // If we're getting too close to the end of our buffer, move the data back to the beginning.
                        var bytesToRead = BytesToRead;
                        if (bytesToRead + dataEnd > rawPacketData.Length)
                        {
                            // Move the parsed packets from the end of the buffer to the beginning
                            Buffer.BlockCopy(rawPacketData, dataStart, rawPacketData, 0, dataEnd - dataStart);
                            dataEnd -= dataStart;
                            dataStart = 0;

                            // We'll need to resize the buffer if it's full packet is larger than the available buffer space
                            while (bytesToRead + dataEnd > rawPacketData.Length)
                            {
                                var arr = new byte[rawPacketData.Length * 2];
                                Buffer.BlockCopy(rawPacketData, 0, arr, 0, dataEnd);
                                rawPacketData = arr;
                            }
                        }

                        var bytesRead = Read(rawPacketData, dataEnd, bytesToRead);
                        Tracing.DeviceSource.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 0, "Read {0} bytes: S:{1}, E:{2}", bytesRead, dataStart, dataEnd);
                        dataEnd += bytesRead;
                        dataReceivedEvent.Reset();

                        // find header
                        var indexOfPacketStart = Array.IndexOf(rawPacketData, (byte) 0x7E, dataStart);

                        // did find hearder and packet length is big enough
                        while (indexOfPacketStart >= 0 && indexOfPacketStart + 15 < dataEnd)
                        {
                            var packetLengthBytes = new byte[2];
                            Array.Copy(rawPacketData, indexOfPacketStart + 1, packetLengthBytes, 0, packetLengthBytes.Length);
                            if (BitConverter.IsLittleEndian) Array.Reverse(packetLengthBytes);
                            var packetLength = BitConverter.ToInt16(packetLengthBytes, 0);

                            // the length must cover every field of the packet for its device type
                            var minimumPacketLength = rawPacketData[indexOfPacketStart + 8] == (byte)UniversalWirelessDeviceType.Dpg409 ? 14 : 12;
                            if (packetLength < minimumPacketLength)
                            {
                                // not a valid packet, look for the next header
                                dataStart = indexOfPacketStart + 1;
                                indexOfPacketStart = Array.IndexOf(rawPacketData, (byte)0x7E, dataStart);
                                continue;
                            }

                            // is the packet all here?
                            if (indexOfPacketStart + packetLength + 4 > dataEnd)
                            {
                                // no, not all here yet...
                                break;
                            }

                            // copy it out...
                            var packet = new byte[packetLength + 4];
                            Array.Copy(rawPacketData, indexOfPacketStart, packet, 0, packet.Length);

                            UniversalWirelessDataPacket dataPacket;
                            try
                            {
                                dataPacket = ParsePacket7E(packet);
                            }
                            catch (ArgumentException)
                            {
                                // a corrupted packet, look for the next header
                                dataStart = indexOfPacketStart + 1;
                                indexOfPacketStart = Array.IndexOf(rawPacketData, (byte)0x7E, dataStart);
                                continue;
                            }
                            var tempEvent = WirelessDataReceived;
                            if (tempEvent != null)
                            {
                                tempEvent(this, new UniversalWirelessDataReceived(dataPacket));
                            }

                            dataStart = indexOfPacketStart + packetLength + 4;

                            // find next header
                            indexOfPacketStart = Array.IndexOf(rawPacketData, (byte)0x7E, dataStart);
                        }

                        // no header among the bytes read: drop them
                        if (indexOfPacketStart < 0 || indexOfPacketStart >= dataEnd)
                        {
                            dataStart = dataEnd;
                        }
                    }
                }
                finally
                {
                    DataReceived -= dataReceivedHandler;
                }   
            }
        }
    }
}
