namespace Peldenor.Devices
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Extension methods for Stream.
    /// </summary>
    public static class StreamExtensions
    {
        /// <summary>
        /// Writes a string to the given stream using the given encoding.
        /// </summary>
        /// <param name="stream">A stream.</param>
        /// <param name="value">The string to write.</param>
        /// <param name="encoding">The encoding to use when converting the string to bytes.</param>
        public static void WriteString(this Stream stream, string value, Encoding encoding)
        {
            byte[] bytes = encoding.GetBytes(value);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads the given number of bytes from a stream and outputs a string in the given encoding.
        /// </summary>
        /// <param name="stream">A stream.</param>
        /// <param name="byteCount">The number of bytes.</param>
        /// <param name="encoding">The encoding to use when converting bytes to a string.</param>
        public static string ReadString(this Stream stream, int byteCount, Encoding encoding)
        {
            byte[] bytes = new byte[byteCount];
            int bytesRead = 0;
            int read;
            while (bytesRead < byteCount && (read = stream.Read(bytes, bytesRead, byteCount - bytesRead)) > 0)
            {
                bytesRead += read;
            }
            
            return encoding.GetString(bytes, 0, bytesRead);
        }
        
        /// <summary>
        /// Reads the stream until the value is read or the timeout expires.
        /// </summary>
        /// <param name="stream">A stream.</param>
        /// <param name="value">The bytes to read until.</param>
        /// <returns>The bytes read including the ending value.</returns>
        public static byte[] ReadTo(this Stream stream, byte[] value)
        {
            List<byte> list = new List<byte>();
            bool done = false;

            DateTime now = DateTime.Now;
            TimeSpan timeDelta = DateTime.Now - now;
            while (!done)
            {
                if (stream.CanTimeout &&
                    stream.ReadTimeout != Timeout.Infinite)
                {
                    timeDelta = DateTime.Now - now;
                    if (timeDelta.TotalMilliseconds > stream.ReadTimeout)
                    {
                        throw new TimeoutException();
                    }
                }

                int intByte = stream.ReadByte();
                if (intByte == -1)
                {
                    throw new EndOfStreamException();
                }

                if (intByte != -1)
                {
                    list.Add((byte)intByte);
                    if (list.Count >= value.Length)
                    {
                        bool found = true;
                        for (int i = 1; i <= value.Length && found != false; i++)
                        {
                            found = list[list.Count - i] == value[value.Length - i];
                        }
                        done = found;
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Reads the stream until the value is read or the timeout expires.
        /// </summary>
        /// <param name="stream">A stream.</param>
        /// <param name="value">The string to read until.</param>
        /// <param name="encoding">The encoding to use when converting bytes to a string.</param>
        /// <returns>The string value read without the ending value.</returns>
        public static string ReadTo(this Stream stream, string value, Encoding encoding)
        {
            byte[] valueBytes = encoding.GetBytes(value);
            byte[] bytes = ReadTo(stream, valueBytes);
            string ret = encoding.GetString(bytes);
            return ret.Substring(0, ret.Length - value.Length);
        }
    }
}
