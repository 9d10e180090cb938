/*
 * Searches byte arrays for a byte pattern and decodes short binary packets that begin with 0xAA
 * 0x3B and carry a four-byte float. FindByteSequence gives the index of the first match at or
 * after an offset. TryParseUsbh3BPacket decodes the packet found there and reports how many bytes
 * it used, so a caller can move past it.
 */
using System;

namespace Peldenor.Devices.Products
{
    internal static class ByteArrayExtensions
    {
        public static int FindByteSequence(this byte[] data, byte[] pattern, int offset = 0)
        {
            int found = -1;
            bool bFound = false;

            for (int i = offset; i < data.Length; i++)
            {
                found = i;
                // Only positions where the whole pattern still fits are compared. An empty pattern
                // matches at the offset when the offset is inside the array.
                if (pattern.Length <= (data.Length - i))
                {
                    bFound = true;
                    for (int j = 0; j < pattern.Length; j++)
                    {
                        bFound = data[i + j] == pattern[j];
                        if (!bFound)
                            break;
                    }
                }

                if (bFound)
                    break;
            }

            if (bFound == false)
                return -1;

            return found;
        }

        public static bool TryParseUsbh3BPacket(this byte[] buffer, int offset, int count, out float value, out int bytesUsed)
        {
            value = 0f;
            bytesUsed = 0;

            // Six bytes is the least a packet can take: two header bytes and four payload bytes
            // with no escapes.
            if ((count < 6) || ((offset + count) > buffer.Length) || (buffer[offset] != 0xAA) || (buffer[offset + 1] != 0x3B))
                return false;

            var rawFloat = new byte[4];
            int iRawFloat = 0;

            int iBuffer = offset + 2;

            for (; (iBuffer < (offset + count)) && (iRawFloat < rawFloat.Length); )
            {
                // A 0xAA payload byte is sent doubled, so AA AA gives one AA. For example, AA 3B
                // AA AA 01 02 03 gives raw bytes AA 01 02 03 and bytesUsed 7. A lone AA, or an AA
                // as the last byte, makes the parse fail.
                if (buffer[iBuffer] == 0xAA)
                {
                    ++iBuffer;
                    if (iBuffer >= offset + count || buffer[iBuffer] != 0xAA)
                        return false; // default to checksum failure
                }

                rawFloat[iRawFloat++] = buffer[iBuffer++];
            }

            // The bytes ran out before four payload bytes were collected, so the packet is
            // incomplete.
            if (iRawFloat != rawFloat.Length)
                return false;

            // BitConverter reads the four bytes in the machine's byte order.
            value = BitConverter.ToSingle(rawFloat, 0);
            bytesUsed = iBuffer - offset;

            return true;
        }
    }
}
