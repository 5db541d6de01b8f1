/*
 * Splits a byte stream into parts, each made of CRLF-terminated text header lines ended by an
 * empty line and followed by a body of the declared length. GetNextData switches between parsing a
 * header with ReadHeader, copying out a complete body, and reading more data through the base
 * class, moving unread bytes to the start of the buffer when free space runs low. Header values
 * are exposed through properties after each call. contentLength and contentType are cleared for
 * each part, while the timestamps, QueryId and SubContentType keep their last value when a part
 * lacks that header.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using CydaTra.Utils;

namespace CydaTra
{
    public class MainParser : GeneralParser
    {
        private bool hasHeader;
        private string contentType;
        private int contentLength;
        private string timeStamp;
        private string _zonedTimeStamp;
        private string binaryTimestamp;
        private string queryId;

        public string SubContentType;

        public string TimeStamp
        {
            get
            {
                return timeStamp;
            }
        }

        public string ZonedTimeStamp
        {
            get
            {
                return _zonedTimeStamp;
            }
        }

        public string BinaryTimestamp
        {
            get
            {
                return binaryTimestamp;
            }
        }

        public string QueryId
        {
            // When no QueryId header has been seen, the text of new Guid() is returned instead of
            // null.
            get { return queryId ?? new Guid().ToString(); }
        }

        public MainParser(Stream stream)
            : base(stream)
        {
            // A header is not attempted until more unread bytes are buffered than the length of
            // "Content-Length", which is 14.
            MinReceivedBytes = "Content-Length".Length;
            hasHeader = false;
            contentLength = -1;
            contentType = String.Empty;
        }

        /// <summary>
        /// Scans for CRLF pairs from currentPos, decodes each line as UTF-8 and matches header
        /// names case-insensitively by prefix; lines that match no name are ignored.
        /// </summary>
        private bool ReadHeader()
        {
            bool hasEmptyLine = false;
            int current = currentPos;
            int currentLineStart = current;
            int next = current + 1;
            while (!hasEmptyLine && next < dataSize)
            {
                if (buffer[current] == 0x0D && buffer[next] == 0x0A)
                {
                    string line = Encoding.UTF8.GetString(buffer, currentLineStart, current - currentLineStart);
                    currentLineStart = next + 1;

                    // Both Content-Length and DataLen set the body length from the first run of
                    // digits in the line, so whichever comes later in the header wins.
                    if (line.StartsWith("content-length", StringComparison.OrdinalIgnoreCase))
                    {
                        Match tmp = Regex.Match(line, @"\d+");
                        if (tmp != Match.Empty)
                            contentLength = Int32.Parse(tmp.Value);
                    }

                    if (line.StartsWith("DataLen", StringComparison.OrdinalIgnoreCase))
                    {
                        Match tmp = Regex.Match(line, @"\d+");
                        if (tmp != Match.Empty)
                            contentLength = Int32.Parse(tmp.Value);
                    }

                    if (line.StartsWith("content-type", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the text between the first and second colon is kept.
                        var lineSplit = line.Split(':');
                        if (lineSplit.Length > 1)
                            contentType = lineSplit[1].Trim();
                    }

                    if (line.StartsWith("subcontent-type", StringComparison.OrdinalIgnoreCase))
                    {
                        var lineSplit = line.Split(':');
                        if (lineSplit.Length > 1)
                            SubContentType = lineSplit[1].Trim();
                    }

                    if (line.StartsWith("timestamp", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            // The dots match any character, so the date separators are not fixed;
                            // the first match is kept, or an empty string when there is none.
                            Match tmp = Regex.Match(line, @"\d*.\d*.\d* \d*:\d*:\d*");
                            timeStamp = tmp.ToString();
                        }
                        catch(Exception e)
                        {
                            SLogger.LogException(e);
                        }
                    }

                    if (line.StartsWith("zonedtimestamp", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            Match tmp = Regex.Match(line, @"\d*.\d*.\d* \d*:\d*:\d*.\d*");
                            _zonedTimeStamp = tmp.ToString();
                        }
                        catch (Exception e)
                        {
                            SLogger.LogException(e);
                        }
                    }

                    if (line.StartsWith("BinaryTimestamp", StringComparison.OrdinalIgnoreCase))
                    {
                        var lineSplit = line.Split(':');
                        if (lineSplit.Length > 1)
                            binaryTimestamp = lineSplit[1].Trim();
                    }

                    if (line.StartsWith("QueryId", StringComparison.OrdinalIgnoreCase))
                    {
                        var lineSplit = line.Split(':');
                        if (lineSplit.Length > 1)
                            queryId = lineSplit[1].Trim();
                    }

                    // An empty line ends the header only after a positive length was seen; empty
                    // lines before that, such as the CRLF after the previous body, are skipped.
                    hasEmptyLine = line == "" && contentLength > 0;
                }
                current = next;
                ++next;
            }
            // On success currentPos moves to the first body byte, just past the LF. Otherwise the
            // position is kept and the length cleared, so the next call scans the same lines again
            // after more data arrives.
            if (hasEmptyLine)
            {
                currentPos = next;
                tailSize = dataSize - currentPos;
            }
            else
            {
                contentLength = -1;
            }
            return hasEmptyLine;
        }

        /// <summary>
        /// Returns the next body, or null when a read returns 0 bytes.
        /// </summary>
        public override byte[] GetNextData()
        {
            byte[] result = null;
            contentLength = -1;
            contentType = String.Empty;

            while (result == null)
            {
                // For example, with contentLength 1000 and tailSize 1500, the bytes from
                // currentPos to currentPos+999 are copied and 500 stay unread for the next header.
                if (tailSize >= contentLength && hasHeader && contentLength > 0)
                {
                    result = new byte[contentLength];
                    Buffer.BlockCopy(buffer, currentPos, result, 0, contentLength);
                    currentPos += contentLength;
                    tailSize = dataSize - currentPos;
                    hasHeader = false;
                    return result;
                }
                if (tailSize > MinReceivedBytes && !hasHeader)
                {
                    hasHeader = ReadHeader();
                }
                if (!hasHeader || tailSize < contentLength)
                {
                    // For example, with buffSize 262144, currentPos 240000 and dataSize 250000,
                    // only 12144 bytes are free, so the 10000 unread bytes move to offset 0 and
                    // the next read lands at 10000. A body larger than the buffer still makes
                    // CheckAndResize grow it.
                    if (buffSize - dataSize < maxRead) // Сдвинуть остаток в начало для освобождения места для дальнейшего чтения (если необходимо)
                    {
                        if (tailSize != 0 && currentPos != 0)
                        {
                            if (tailSize + currentPos <= buffer.Length)
                                Buffer.BlockCopy(buffer, currentPos, buffer, 0, tailSize);
                            else
                                throw new Exception("Ошибка: " + tailSize + " + " + currentPos + " > " + buffer.Length);
                        }
                        currentPos = 0;
                        dataSize = tailSize;
                    }
                    // UpdateBuffer blocks until data arrives, and 0 bytes means the stream ended.
                    if (UpdateBuffer(maxRead) == 0)
                        return null;
                }
            }
            return result;
        }

        public int ContentLength
        {
            get { return contentLength; }
        }

        public string ContentType
        {
            get { return contentType; }
        }
    }
}
