/*
 * Helpers for closing a TcpClient and for reading from streams. One reads byte by byte until a
 * terminator pattern; the other drains whatever a NetworkStream reports as available into a buffer
 * that grows as needed.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Mp4Boxes
{
    public static class StreamExtensions2
    {
        public static void CloseSafely(this TcpClient client)
        {
            if (client != null)
            {
                Stream stream = null;
                // GetStream throws on an unconnected client, so the stream is fetched only while
                // connected, and it is closed after the client.
                if (client.Connected)
                {
                    stream = client.GetStream();
                }

                client.Close();

                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        [Obsolete("The method is written in incorrectly, as it can deduct more than you need, not to use.")]
        public static string ReadHeaders(this Stream stream)
        {
            byte[] buffer = new byte[128];
            int read;
            int total = 0;
            // Reading one byte per call means nothing past the terminator is consumed. The buffer
            // doubles once full: after the 128th byte it grows to 256.
            while ((read = stream.Read(buffer, total, 1)) > 0)
            {
                total += read;

                while (total + 1 > buffer.Length)
                {
                    Array.Resize(ref buffer, buffer.Length * 2);
                }

                int end = ByteSearch.IndexOfPattern(buffer, QueryStringBuilder.DoubleCrlfBytes, 0, total);
                // A match at index 0 is rejected, and the returned text stops before the
                // terminator; if the stream ends without a match, the result is an empty string.
                if (end > 0)
                {
                    return Encoding.UTF8.GetString(buffer, 0, end);
                }
            }

            return string.Empty;
        }

        [Obsolete("Can deduct less data than the causing side expects due to fragmentation of network packets, do not use")]
        public static int ReadAvailable(this NetworkStream stream, ref byte[] buffer)
        {
            // free starts at the whole buffer length and writing starts at offset 0, overwriting
            // earlier content. Example: an empty array grows to 4096 before the first read, and
            // each further full buffer adds 4096 bytes, up to 10485760.
            int free = buffer.Length;
            int total = 0;
            while (stream.DataAvailable)
            {
                if (free == 0)
                {
                    free = 4096;
                    int newSize = buffer.Length + 4096;
                    if (newSize > 10485760)
                    {
                        throw new Basic.Exceptions.DataSizeOutOfRangeException("Exceeded the maximum allowable buffer size");
                    }

                    Array.Resize(ref buffer, newSize);
                }

                int read = stream.Read(buffer, total, free);
                if (read == 0)
                {
                    throw new EndOfStreamException("The end of the flow will reach");
                }

                total += read;
                free -= read;
            }

            return total;
        }
    }
}
