/*
 * Reads a whole HTTP response body, whose size must be given in Content-Length, into one reusable
 * byte array and returns a ByteBuffer view over it. The array starts at 4 KiB and is replaced by a
 * larger one as data arrives. The same array and view serve every call, so a returned buffer is
 * overwritten by the next Download.
 */
using System;
using System.IO;
using System.Net;

namespace Mp4Boxes
{
    /// <summary>
    /// To download files over HTTP
    /// </summary>
    public class HttpFileDownloader
    {
        /// <summary>
        /// One view for the instance's whole life; it is re-pointed whenever the array is replaced.
        /// </summary>
        private readonly ByteBuffer _bufferWriter;
        private byte[] _buffer = new byte[4096]; // 4Kb

        /// <summary>
        /// Creates a new file downloader
        /// </summary>
        public HttpFileDownloader()
        {
            _bufferWriter = new ByteBuffer(_buffer, 0, _buffer.Length);
        }

        /// <summary>
        /// Reads from the web and returns read bytes
        /// </summary>
        /// <param name="webRequest">HTTP request</param>
        /// <returns>Buffer with content</returns>
        public ByteBuffer Download(WebRequest webRequest)
        {
            if (webRequest == null) throw new ArgumentNullException("webRequest");

            try
            {
                using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    var lengthStr = webResponse.Headers.Get("content-length");
                    if (string.IsNullOrEmpty(lengthStr))
                    {
                        throw new Basic.Exceptions.HttpFileDownloaderException(
                            "There is no Content-Length header");
                    }

                    // A non-numeric value or one above int.MaxValue makes int.Parse throw; that
                    // exception, like the two thrown here, is caught below and wrapped again.
                    var length = int.Parse(lengthStr);
                    if (length < 0)
                    {
                        throw new Basic.Exceptions.HttpFileDownloaderException(
                            "Invalid Content-Length header");
                    }

                    // The buffer grows with the data actually received rather than
                    // with the announced length alone
                    var responseStream = webResponse.GetResponseStream();
                    var received = 0;
                    // A zero length skips the loop and yields an empty buffer.
                    while (received < length)
                    {
                        if (received == _buffer.Length)
                        {
                            // Doubling is capped at the announced length and computed in long so
                            // it cannot overflow int. Example: length 10000 with a full 4096-byte
                            // array asks for 8192, then 10000, each passed through
                            // MemoryAlignment.AlignToPage before allocation.
                            var newSize = (int)Math.Min(length, (long)_buffer.Length * 2);
                            var grown = new byte[MemoryAlignment.AlignToPage(newSize)];
                            System.Buffer.BlockCopy(_buffer, 0, grown, 0, received);
                            _buffer = grown;
                            _bufferWriter.SetBuffer(_buffer);
                        }

                        // The read never goes past the announced length, so any extra bytes sent
                        // by the server stay unread.
                        var count = responseStream.Read(_buffer, received,
                            Math.Min(_buffer.Length - received, length - received));
                        // Zero from Read means the stream ended before the announced length.
                        if (count <= 0)
                        {
                            throw new EndOfStreamException("The response ended before Content-Length bytes were read");
                        }

                        received += count;
                    }

                    _bufferWriter.SetStartPointAndReset(0);
                    _bufferWriter.Length = length;
                }
            }
            catch (OutOfMemoryException)
            {
                // Out-of-memory is rethrown as is, not wrapped like the other failures.
                throw;
            }
            catch (Exception exception)
            {
                // Every other failure, including the Content-Length errors above, is wrapped
                // together with the request URI.
                throw new Basic.Exceptions.HttpFileDownloaderException(
                    string.Format("Failed to download the file {0}", webRequest.RequestUri), exception);
            }

            return _bufferWriter;
        }
    }
}
