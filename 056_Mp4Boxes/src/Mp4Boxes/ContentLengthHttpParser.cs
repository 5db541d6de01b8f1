/*
 * Splits an HTTP-style byte stream into packets whose length comes from a "Content-Length" or
 * "DataLen" header line. ReadNextPacket loops until cancelled: once enough bytes are buffered it
 * calls TryParseHeaders, and once contentLength body bytes follow the headers it returns a window
 * over them; otherwise it compacts the raw buffer and reads more. headerParsed, contentLength and
 * contentType persist between calls, so headers parsed in one call are used to cut the body in a
 * later one. The buffer fields and ReadMore come from FrameParserBase.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;

namespace Mp4Boxes
{
    /// <summary>
    /// Класс, реализующий считывание хэдера пакетов по HTTP-протоколу, первым символом которого является символ "Content-Length".
    /// </summary>
    [Obsolete("Следует использовать HttpParser", false)]
    public class ContentLengthHttpParser : FrameParserBase
    {
        /// <summary>
        /// True from a successful header parse until the matching body is returned; ReadNextPacket
        /// sets it back to false at that point.
        /// </summary>
        protected bool headerParsed;
        protected string contentType;
        /// <summary>
        /// -1 means the length is not known yet; TryParseHeaders also resets it to -1 whenever no
        /// complete header block is found.
        /// </summary>
        protected int contentLength;

        public override Basic.Parsing.TransportLevel.ParserType ParserType { get { return Basic.Parsing.TransportLevel.ParserType.MainParser; } }
        /// <summary>
        /// Matches the first run of digits in a header line, so "Content-Length: 1234" yields
        /// "1234".
        /// </summary>
        private readonly Regex ContentLengthAtTheClientGet64BytesOneLineRegex =
        new Regex(@"\d+", RegexOptions.Compiled);
        /// <summary>
        /// Этот класс можно использовать непосредственно
        /// </summary>
        /// <param name="stream"></param>
        public ContentLengthHttpParser(Stream stream) : base()
        {
            this.stream = stream;
            // 14, the length of "Content-Length"; ReadNextPacket only tries to parse headers when
            // more bytes than this are buffered.
            maxBorderLength = "Content-Length".Length;
            headerParsed = false;
            contentLength = -1;
            contentType = String.Empty;
        }

        /// <summary>
        /// Попытка извлечь заголовок
        /// </summary>
        /// <returns>true еси найден</returns>
        protected virtual bool TryParseHeaders()
        {
            // position trails i by one byte, so a line ends where rawBuffer[position] is CR (13)
            // and rawBuffer[i] is LF (10); May_start marks where the current line began.
            var result = false;
            var position = readPosition;
            var May_start = position;
            var i = position + 1;

            for (; (!result) && (i < writePosition); i++)
            {


                if (rawBuffer[position] == 13 && rawBuffer[i] == 10)
                {
                    // The line excludes the CR and LF: for "AB\r\n" at offset 0, position is 2 and
                    // i is 3, so bytes 0..1 give "AB" and the next line starts at 4.
                    string line = System.Text.Encoding.ASCII.GetString(rawBuffer, May_start, position - May_start);
                    May_start = i + 1; //Задаём новое начало возможного начала строки
                    
                    if (line.StartsWith("content-length", StringComparison.OrdinalIgnoreCase))
                    {
                        Match m = ContentLengthAtTheClientGet64BytesOneLineRegex.Match(line);
                        if (!m.Equals(Match.Empty))
                        {
                            // A digit run too long for int makes int.Parse throw, and the
                            // exception leaves ReadNextPacket uncaught.
                            contentLength = int.Parse(m.Value);
                        }        
                    }

                    // Handled the same way as Content-Length; when both lines appear, the later
                    // one sets contentLength.
                    if (line.StartsWith("DataLen", StringComparison.OrdinalIgnoreCase))
                    {
                        Match m = ContentLengthAtTheClientGet64BytesOneLineRegex.Match(line);
                        if (!m.Equals(Match.Empty))
                        {
                            contentLength = int.Parse(m.Value);
                        }
                    }

                    if (line.StartsWith("content-type", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the text between the first and second colon is kept, so
                        // "Content-Type: a:b" gives "a".
                        var parts = line.Split(':');
                        if (parts.Length > 1)
                            contentType = parts[1].Trim();
                    }

                    // The header block ends only at an empty line seen after a positive length; an
                    // empty line before any length does not stop the scan.
                    result = line == "" && contentLength > 0;
                }

                position = i;
            }

            // After the loop's final increment, i is one past the LF of the blank line, so
            // readPosition lands on the first body byte.
            if (result)
            {
                readPosition = i;
                availableBytes = writePosition - readPosition;
            }
            else
                contentLength = -1;

            return result;
        }

        /// <summary>
        /// Попытаться отделить пакет, если он присутствует
        /// </summary>
        /// <param name="c">Токен отмены</param>
        /// <returns>Найденный пакет; при отмене - пустой объект</returns>
        public ByteBuffer ReadNextPacket(CancellationToken c)
        {
            // A header parsed in an earlier call must not be discarded, so the state is cleared
            // only while no header is pending.
            if (!headerParsed)
            {
                contentLength = -1;
                contentType = String.Empty;
            }

            while (!c.IsCancellationRequested)
            {
                    // The returned buffer is a window into rawBuffer; later calls compact and
                    // refill that array, so its contents are only valid until the next call.
                    if (availableBytes >= contentLength && headerParsed)
                    {
                        buffer.SetOffset(readPosition);
                        buffer.SetLength(contentLength);
                        readPosition += contentLength;
                        availableBytes = writePosition - readPosition;
                        headerParsed = false;
                        return buffer;
                    }

                    // Requires more than 14 buffered bytes before scanning for headers.
                    if (availableBytes > maxBorderLength && !headerParsed)
                    {
                        headerParsed = TryParseHeaders();
                    }

                    if (!headerParsed || availableBytes < contentLength)
                    {
                        // When less than 102400 bytes remain free after writePosition, the unread
                        // bytes are moved to the front of rawBuffer before reading more.
                        if (bufferCapacity - writePosition < 102400)
                        {
                            if (availableBytes != 0 && readPosition != 0)
                            {
                                if (availableBytes + readPosition <= rawBuffer.Length)
                                {
                                    Buffer.BlockCopy(rawBuffer, readPosition, rawBuffer, 0, availableBytes);
                                }
                                else
                                    throw new Exception("Mistake: " + availableBytes + " + " + readPosition + " > " + rawBuffer.Length);
                            }

                            // Both positions are rebased so the unread bytes start at 0; with
                            // nothing unread, both become 0.
                            readPosition = 0;
                            writePosition = availableBytes;
                        }

                        ReadMore(102400);
                    }
            }

            // Reached only on cancellation; callers get a new empty ByteBuffer instead of a
            // packet.
            return new ByteBuffer(); //Возвращается пустой объект
        }


        /// <summary>
        /// Длинна пакета
        /// </summary>
        [SpecialName]
        public int GetContentLength() { return contentLength; }
        
        /// <summary>
        /// Тип отдельного пакета
        /// </summary>
        [SpecialName]
        public string GetContentType() { return contentType; }
    }
}
