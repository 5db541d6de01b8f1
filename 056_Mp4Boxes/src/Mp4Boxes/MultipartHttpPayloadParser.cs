/*
 * Cuts an incoming byte stream into HTTP message parts, each a header block followed by a body, by
 * setting the patterns that the PatternParser2 base searches for. Parse must run first: it resets
 * state and picks the mode from the parser options, from the boundary parameter of the request's
 * Content-Type, or, if both fail, Content-Length mode. Each ReadFrame sets the opening and closing
 * patterns, lets the base read the header block and parses it into lower-cased Headers and
 * ContentType. It then reads the body either by byte count or up to the next boundary. The body
 * comes back in the base buffer, which the next call reuses.
 */
using Basic.Parsing.TransportLevel;
using Basic.Parsing.TransportLevel.Pattern;
using Basic.Protocols.Http;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Mp4Boxes
{
    /// <summary>
    /// Parser to extracts HTTP messages from an incoming data stream
    /// </summary>
    public partial class MultipartHttpPayloadParser : PatternParser2
    {
        /// <summary>
        /// Bytes asked for on each ReadMore while a counted body is read; also the free space that
        /// must stay at the end of rawBuffer before unread bytes are moved to its start.
        /// </summary>
        private const int ReadChunkSize = 102400;

        // 13 10 13 10
        private static readonly ByteBuffer LineFeeds = new ByteBuffer(new byte[]
        {
            (byte)'\r', (byte)'\n', (byte)'\r', (byte)'\n'
        });

        // 13 10
        private static readonly byte[] LineFeed = new byte[] { 13, 10 };


        // 69 69
        private static readonly byte[] Ee = new byte[]
        {
            (byte) 'E',
            (byte) 'E'
        };

        // 45 45 
        private static readonly byte[] MinusMinus = new byte[]
        {
            (byte) '-',
            (byte) '-'
        };

        /// <summary>
        /// Scratch space for trailing bytes taken off a frame end; it is filled from index 99
        /// downward, two bytes at a time, so at most 50 pairs fit.
        /// </summary>
        private readonly byte[] _fakeContent = new byte[100];
        /// <summary>
        /// Takes the value after "boundary=", allowing spaces around '=', either between double
        /// quotes (quotes dropped) or up to the next ';' or white space. Example:
        /// multipart/x-mixed-replace; boundary="frame" yields frame. Matching is case-sensitive.
        /// </summary>
        private readonly Regex _boundaryRegex = new Regex(@"(?<=boundary\s*=\s*)(?:""(?<b>[^""]*)""|(?<b>[^;\s]+))", RegexOptions.Compiled);

        /// <summary>
        /// Keys and values are lower-case, because GetStrings lower-cases each header line; a
        /// header name repeated within one message makes Dictionary.Add throw.
        /// </summary>
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        /// <summary>
        /// GetStrings grows this when a header block decodes to more characters and re-points
        /// _fakeBufferWriter at the new array.
        /// </summary>
        private char[] _charBuffer = new char[512];

        /// <summary>
        /// Creates a new HTTP parser
        /// </summary>
        public MultipartHttpPayloadParser()
            : base()
        {
        }

        #region Overrides of Parser
        /// <summary>
        /// Parser type
        /// </summary>
        public override ParserType ParserType
        {
            get { return ParserType.HttpPayloadParser; }
        }
        #endregion

        /// <summary>
        /// Headers of the last read message
        /// </summary>
        public Dictionary<string, string> Headers
        {
            get { return _headers; }
        }

        /// <summary>
        /// Content-Type of the last read message
        /// </summary>
        public string ContentType
        {
            get { return _contentType; }
        }

        protected void SetContentType(string contentType)
        {
            _contentType = contentType;
        }

        /// <summary>
        /// Sets up the parser
        /// </summary>
        /// <param name="parameters">Parser parameters</param>
        public override void Parse(ParserParametersBase parameters)
        {
            // Reset
            _entitySizeIsKnown = false;
            // Cleared on every setup so that no boundary from an earlier Parse carries over; if
            // parameters is not SerializableParserParameters, nothing below runs and the mode
            // keeps its earlier value.
            _boundary = null;
            base.Parse(parameters);

            _parserParameters = parameters as SerializableParserParameters;
            if (_parserParameters != null)
            {
                _countOfCheckForContentEnd = 0;
                // Wraps _charBuffer; GetStrings moves it to mark each header line in turn.
                _fakeBufferWriter = new CharSegment(_charBuffer, 0, 0);

                incomingBorder = IncomingBorder.NoBorders;

                _requestHeaders = _parserParameters.GetAttributes();

                // Initial params
                _parserMode = HttpParserMode.Auto;
                // The options replace Auto and may also supply boundary bytes directly.
                if (_parserParameters.GetParserOptions() != null)
                {
                    _parserMode = _parserParameters.GetParserOptions().Mode;
                    if (_parserParameters.GetParserOptions().Boundary != null)
                    {
                        _boundary =
                            new ByteBuffer(_parserParameters.GetParserOptions().Boundary);
                    }
                }

                // If not specify anything and boundary is not set, try to get it from content-type
                if (_boundary == null)
                {
                    // Happens in any mode when the options give no boundary.
                    _boundary = GettingBoundary();
                }

                // If still not, rely on Content-Length
                if (_boundary == null)
                {
                    // Forced even when Boundary mode was asked for, because neither boundary
                    // search can run without a boundary.
                    _parserMode = HttpParserMode.ContentLength;
                }
            }
        }

        /// <summary>
        /// Records messages
        /// </summary>
        /// <param name="cancellationToken">Token to go out Loop</param>
        public override ByteBuffer ReadFrame(CancellationToken cancellationToken)
        {
            switch (_parserMode)
            {
                case HttpParserMode.Auto:
                    AutoParserModeLoop(cancellationToken);
                    break;
                case HttpParserMode.ContentLength:
                    ContentLengthParserModeLoop(cancellationToken);
                    break;
                case HttpParserMode.Boundary:
                    BoundaryParserModeLoop(cancellationToken);
                    break;
                default:
                    // Reached only for a value outside the three known modes.
                    throw new System.NotSupportedException("Unknown method of method");
            }

            // The base buffer is reused, so a frame stays valid only until the next ReadFrame.
            return buffer;
        }

        #region Search methods
        /// <summary>
        /// The header block is searched from the boundary to the blank line; a Content-Length
        /// header then fixes the body size, and without one the body runs to the next boundary.
        /// </summary>
        private void AutoParserModeLoop(CancellationToken cancellationToken)
        {
            // Set for pattern array of LineFeeds for searching
            SetCheckingSettings(_boundary, LineFeeds, true, false);
            var requestLength = base.ReadFrame(cancellationToken);

            ReadHeaders(requestLength);
            string contentLengthStr;
            // Matches any header spelling, because header names were lower-cased.
            if (_headers.TryGetValue("content-length", out contentLengthStr))
            {
                ParseThatLength(contentLengthStr);
                return;
            }

            ReadUntilBoundary(cancellationToken);
        }
        // There is no boundary, so the body length is taken from Content-Length
        private void ContentLengthParserModeLoop(CancellationToken cancellationToken)
        {
            // Set for pattern array of LineFeeds for searching
            SetCheckingSettings(EmptyMessage, LineFeeds, false, true);

            // With an empty opening pattern each pass starts the header search at the current
            // readPosition; a block without Content-Length is skipped and the search repeats on
            // the data after it.
            bool checkComplete = false;
            while (!checkComplete)
            {
                // Check this position as match
                firstMatchIndex = readPosition;
                ByteBuffer requestLength = base.ReadFrame(cancellationToken);

                ReadHeaders(requestLength);
                string contentLengthStr;
                if (_headers.TryGetValue("content-length", out contentLengthStr))
                {
                    ParseThatLength(contentLengthStr);
                    checkComplete = true;
                }
                else
                {
                    // Steps over the four-byte CR LF CR LF, so the next pass starts after the
                    // rejected block.
                    readPosition += LineFeeds.Length;
                }
            }
        }
        /// <summary>
        /// Always reads up to the next boundary, even when a Content-Length header is present.
        /// </summary>
        private void BoundaryParserModeLoop(CancellationToken cancellationToken)
        {
            // Set for pattern array of LineFeeds for searching
            SetCheckingSettings(_boundary, LineFeeds, true, false);
            var requestLength = base.ReadFrame(cancellationToken);

            ReadHeaders(requestLength);

            ReadUntilBoundary(cancellationToken);
        }
        #endregion

        #region Service methods
        // Read headers raw and parse
        private void ReadHeaders(ByteBuffer headers)
        {
            // Headers of the previous message are dropped first; lines without a usable name and
            // colon are skipped.
            _headers.Clear();

            foreach (CharSegment line in GetStrings(headers.ReadWholeBuffer(), headers.StartPoint, headers.Length))
            {
                string key;
                string value;
                if (TrySplitHeaderLine(line, out key, out value))
                {
                    _headers.Add(key, value);
                }
            }

            if (!_headers.TryGetValue("content-type", out _contentType))
            {
                // A missing Content-Type reads as an empty string, never null.
                _contentType = string.Empty;
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Read the next string between the value and reset of the index
        /// </summary>
        /// <param name="symbols">Symbol buffer</param>
        /// <param name="offset">Start offset array</param>
        /// <param name="length">Max offset in buffer</param>
        /// <returns>Return string between the value and reset of the index</returns>
        private string TrimSymbols(char[] symbols, int offset, int length)
        {
            // Trims spaces only, not tabs, from both ends of the range, and returns null when
            // nothing is left.
            var startIndex = offset;
            while (symbols[startIndex] == ' ')
            {
                startIndex++;
            }

            var stopIndex = offset + length - 1;
            while (symbols[stopIndex] == ' ')
            {
                stopIndex--;
            }

            var realLength = stopIndex - startIndex + 1;
            if (realLength <= 0)
            {
                return null;
            }

            return new string(symbols, startIndex, realLength);
        }

        private bool TrySplitHeaderLine(CharSegment messageLine, out string key, out string value)
        {
            key = null;
            value = null;

            // The first colon splits the line, so a value may itself contain colons. Example:
            // "host: cam:8080" gives key "host" and value "cam:8080".
            var indexOfSeparator = -1;
            for (var i = 0; i < messageLine.Length; ++i)
            {
                if (messageLine[i] != ':') continue;
                indexOfSeparator = i;
                break;
            }

            // No colon, or a colon as the first character, means the line has no header name.
            if (indexOfSeparator <= 0)
            {
                return false;
            }

            key = TrimSymbols(messageLine.ReadWholeBuffer(), messageLine.StartPoint, indexOfSeparator);
            if (key == null)
            {
                return false;
            }

            ++indexOfSeparator;
            var length = messageLine.Length - indexOfSeparator;

            // A line that ends in its colon has no value and is rejected.
            if (length == 0)
            {
                return false;
            }

            // Null from TrimSymbols becomes an empty string, so a successful split never gives a
            // null value.
            value = TrimSymbols(messageLine.ReadWholeBuffer(), messageLine.StartPoint + indexOfSeparator,
                length) ?? string.Empty;
            return true;
        }
        // Get values for content-length parser mode
        private void ParseThatLength(string contentLengthStr)
        {
            // We know how many more bytes the body contains, we need to count
            readPosition += lastPattern.Length;
            // Both callers set the closing pattern to CR LF CR LF, which the step above skips;
            // availableBytes then counts the bytes already buffered from there on.
            availableBytes = writePosition - readPosition;

            var contentLength = ChunkSizeParser.ParseInt(contentLengthStr, 0);
            while (availableBytes < contentLength)
            {
                // When less than ReadChunkSize is free at the end of rawBuffer, the unread bytes
                // are moved to its start before more is read. Example: capacity 1048576,
                // writePosition 1000000 and readPosition 990000 move 10000 bytes to offset 0 and
                // leave writePosition at 10000.
                if (bufferCapacity - writePosition < ReadChunkSize)
                {
                    System.Buffer.BlockCopy(rawBuffer, readPosition, rawBuffer, 0, availableBytes);
                    readPosition = 0;
                    writePosition = availableBytes;
                }
                ReadMore(ReadChunkSize);
            }

            // Set message bounds
            buffer.SetStartPointAndReset(readPosition);
            // The frame is the contentLength bytes from readPosition on; readPosition then moves
            // past the body so the next search starts after it.
            buffer.Length = contentLength;

            readPosition += contentLength;
            availableBytes = writePosition - readPosition;
        }

        // Reads up to the next boundary; the end of the frame is checked at most three times
        private void ReadUntilBoundary(CancellationToken cancellationToken)
        {
            // The patterns swap roles for the body: it starts after the blank line and ends at the
            // boundary.
            SetCheckingSettings(LineFeeds, _boundary, true, false);
            base.ReadFrame(cancellationToken);
            // Only the first three frames after Parse have their ends checked, because Parse sets
            // the counter back to zero.
            if (_countOfCheckForContentEnd < 3)
            {
                TryToCheckTheBoundaryForTheExistenceToTheEnd();
            }
        }

        // Moves trailing "EE", "--" and CR LF pairs from the end of the message to the boundary
        private void TryToCheckTheBoundaryForTheExistenceToTheEnd()
        {
            // Caps the scan at 50 pairs, which fits the 100 bytes of _fakeContent, written from
            // index 99 down to index 0.
            const int maxIteratorCountForEachType = 99;
            bool isFakeContent = false;

            ByteBuffer fakeContentBuffer = new ByteBuffer(_fakeContent);
            int endControlOffset = buffer.Length - 1;
            int endTransitionCount = maxIteratorCountForEachType;

            // Bytes are examined in pairs from the frame end for as long as the last pair is "EE",
            // "--" or CR LF, and both bytes are copied in order to the tail of the scratch buffer.
            // Example: a frame ending in "data\r\n--" moves "--", then CR LF, stops at "ta", and
            // leaves the 4 bytes "\r\n--" at indices 96 to 99.
            while (!isFakeContent &&
                endTransitionCount >= 1 && endControlOffset >= 1)
            {
                var isEeCheckedByHeadMessage = buffer[endControlOffset] == Ee[1] && buffer[endControlOffset - 1] == Ee[0];
                var isEeCheckedByValidMessage = buffer[endControlOffset] == MinusMinus[1] && buffer[endControlOffset - 1] == MinusMinus[0];
                var isEeCheckedByPartialMessage = buffer[endControlOffset] == LineFeed[1] && buffer[endControlOffset - 1] == LineFeed[0];

                if (!isEeCheckedByHeadMessage && !isEeCheckedByValidMessage && !isEeCheckedByPartialMessage)
                {
                    isFakeContent = true;
                    continue;
                }

                fakeContentBuffer[endTransitionCount--] = buffer[endControlOffset--];
                fakeContentBuffer[endTransitionCount--] = buffer[endControlOffset--];
            }

            // If anything was moved, those bytes are combined with the current boundary into a new
            // boundary and cut from the frame, and readPosition steps back by their count so the
            // base search reads them again.
            if (endTransitionCount < maxIteratorCountForEachType)
            {
                fakeContentBuffer.SetStartPointAndReset(endTransitionCount + 1);
                fakeContentBuffer.Length = maxIteratorCountForEachType - endTransitionCount;

                _boundary = fakeContentBuffer.InsertPortionOfMessage(_boundary);
                buffer.Length = buffer.Length - fakeContentBuffer.Length;
                readPosition -= fakeContentBuffer.Length;
            }

            // Counted even when nothing was moved.
            ++_countOfCheckForContentEnd;
        }

        // Sets the patterns that open and close the searched message
        private void SetCheckingSettings(ByteBuffer head, ByteBuffer tail, bool useDelayedStart, bool useDelayedEnd)
        {
            this.searchingFirst = useDelayedStart;
            this.searchingLast = useDelayedEnd;

            // The whole array of each ByteBuffer becomes a pattern; every search loop calls this
            // before base.ReadFrame, because the header and body searches use different opening
            // and closing patterns.
            firstPattern = head.ReadWholeBuffer();
            lastPattern = tail.ReadWholeBuffer();
            maxBorderLength = System.Math.Max(firstPattern.Length, lastPattern.Length);
        }
        // Looks for the boundary in the Content-Type header with a regular expression
        // Null if something goes wrong
        private ByteBuffer GettingBoundary()
        {
            // A missing attribute set or content-type entry is logged and returns null, which
            // sends Parse to Content-Length mode.
            if (_requestHeaders == null || !_requestHeaders.ContainsKey("content-type"))
            {
                LogHelper.LogError("There is no Content-Type header", "{87E65799-3DDC-4F8A-BD5C-2BB4A05B6050}");
                return null;
            }

            var match = _boundaryRegex.Match(_requestHeaders["content-type"]);
            var boundary = match.Groups["b"].Value;
            if (string.IsNullOrEmpty(boundary))
            {
                LogHelper.LogError("Could not determine the value for the Boundary",
                    "{619A296E-A97E-46BB-B1DA-39D99937E25F}");
                return null;
            }

            // Encoding.ASCII turns any non-ASCII character of the boundary into '?'.
            return new ByteBuffer(Encoding.ASCII.GetBytes(boundary));
        }

        // Converts bytes to lower-case characters
        // and returns the lines between CR and LF symbols
        private IEnumerable<CharSegment> GetStrings(byte[] payload, int offset, int length)
        {
            // Encoding.ASCII yields one char per byte, so this count equals length.
            var fakeCountCh = Encoding.ASCII.GetCharCount(payload, offset, length);
            if (fakeCountCh > _charBuffer.Length)
            {
                _charBuffer = new char[fakeCountCh];
                _fakeBufferWriter.SetBuffer(_charBuffer);
            }

            if (Encoding.ASCII.GetChars(payload, offset, length, _charBuffer, 0) != fakeCountCh)
            {
                throw new Basic.Exceptions.ParsingException("Could not transform an array of bytes to symbols");
            }

            var startOffset = 0;
            for (var i = 0; i < fakeCountCh; ++i)
            {
                // Every character, in names and values alike, is lower-cased before the text is
                // split at CR or LF.
                _charBuffer[i] = char.ToLower(_charBuffer[i]);
                if (_charBuffer[i] != '\r' && _charBuffer[i] != '\n')
                {
                    continue;
                }

                // Empty pieces, such as the gap between CR and LF, are not yielded. Example: "A:
                // 1\r\nB: 2" yields "a: 1" and "b: 2".
                var count = i - startOffset;
                if (count > 0)
                {
                    _fakeBufferWriter.SetStartPointAndReset(startOffset);
                    _fakeBufferWriter.Length = count;
                    // The same CharSegment instance is yielded each time and moved on the next
                    // step, so each line must be used before the loop goes on, as ReadHeaders
                    // does.
                    yield return _fakeBufferWriter;
                }

                startOffset = i + 1;
            }

            // Text after the last CR or LF is yielded as a final line.
            if (startOffset >= fakeCountCh)
            {
                yield break;
            }

            _fakeBufferWriter.SetStartPointAndReset(startOffset);
            _fakeBufferWriter.Length = fakeCountCh - startOffset;
            yield return _fakeBufferWriter;
        }
        #endregion

        #region Private fields
        /// <summary>
        /// Request attributes from the parser parameters; only their content-type entry is read, to
        /// find the boundary.
        /// </summary>
        private Dictionary<string, string> _requestHeaders;
        private CharSegment _fakeBufferWriter;
        private ByteBuffer _boundary;
        /// <summary>
        /// Number of frame ends checked by ReadUntilBoundary since the last Parse; checking stops
        /// at three.
        /// </summary>
        private int _countOfCheckForContentEnd;
        private SerializableParserParameters _parserParameters;
        private HttpParserMode _parserMode;
        private string _contentType;

        /// <summary>
        /// Empty opening pattern for Content-Length mode, so the header search starts where reading
        /// stopped.
        /// </summary>
        private static readonly ByteBuffer EmptyMessage = new ByteBuffer(new byte[0]);

        #endregion
    }
}
