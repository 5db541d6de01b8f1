/*
 * Cuts frames out of a byte stream, where each frame is delimited by a start pattern and an end
 * pattern. Parse, called once, takes the patterns and border choice from PatternParameters and
 * resets the search state. Each ReadFrame call then alternates between searching for the start
 * pattern and searching for the end pattern in the array inherited from FrameParserBase, reading
 * more data whenever too few bytes are unread. The search flags and match indexes carry this
 * progress across reads and across calls. A found frame is returned as the shared ByteBuffer,
 * whose offset and count point into the raw array and are replaced by the next call.
 */
using System;
using System.Data;
using System.Threading;

using Basic.Parsing.TransportLevel;
using Basic.Parsing.TransportLevel.Pattern;

namespace Mp4Boxes
{
    /// <summary>
    /// Реализация содержит алгоритм разбора потока,
    /// пришедшего в формате PatternParser.
    /// </summary>
    public class PatternParser2 : FrameParserBase
    {
        #region Переменные класса PatternParser

        protected ParserParametersBase parameters;

        protected byte[] firstPattern;

        protected byte[] lastPattern;

        protected IncomingBorder incomingBorder;

        /// <summary>
        /// Parse sets the first flag and clears the second, and every later change flips both
        /// together, so exactly one search is active at a time.
        /// </summary>
        protected bool searchingFirst;
        protected bool searchingLast;

        /// <summary>
        /// These are array indexes of the current matches, or -1 when no match has been found yet.
        /// firstMatchIndex stays set between reads so that compaction can keep the partial frame.
        /// </summary>
        protected int firstMatchIndex;
        protected int lastMatchIndex;

        protected bool patternsNeeded;

        #endregion

        #region Методы класса PatternParser

        /// <summary>
        /// Получить тип парсера.
        /// </summary>
        public override ParserType ParserType
        {
            get { return ParserType.PatternParser; }
        }

        /// <summary>
        /// Инициализация процесса парсинга.
        /// </summary>
        public override void Parse(ParserParametersBase parameters)
        {
            base.Parse(parameters);

            patternsNeeded = true;

            searchingFirst = true;
            searchingLast = false;
            firstMatchIndex = -1;
            lastMatchIndex = -1;

            // Only PatternParameters supplies patterns; with any other parameter type, the pattern
            // fields and maxBorderLength keep their previous values.
            var patternParserParameters = parameters as PatternParameters;
            if (patternParserParameters != null)
            {
                firstPattern = patternParserParameters.FirstPattern;
                lastPattern = patternParserParameters.LastPattern;

                if (firstPattern == null)
                    throw new NoNullAllowedException("The initial border of the search template in the parser is not asked {0EC5F030-6F92-47A6-A98F-102C4AD6FAD8}");

                if (lastPattern == null)
                    throw new NoNullAllowedException("The end border of the search template in the parser is not asked {8ED35B4C-B01E-4C66-A48B-2274432825C5}");

                incomingBorder = patternParserParameters.GetIncomingBorder();

                // ReadFrame searches only when more than this many bytes are unread, so either
                // pattern fits. Example: a 4-byte start pattern and a 2-byte end pattern give 4.
                maxBorderLength = Math.Max(firstPattern.Length, lastPattern.Length);
            }
        }

        /// <summary>
        /// Чтение очередного кадра.
        /// </summary>
        public virtual ByteBuffer ReadFrame(CancellationToken ct)
        {
            // Set when an end-pattern search finds nothing. Compaction below then resumes that
            // search near the end of the data rather than right after the start pattern.
            bool lastPatternMissed = false;

            while (!ct.IsCancellationRequested)
            {
                // With maxBorderLength or fewer unread bytes, nothing is searched, and control
                // falls through to the read step below.
                if (availableBytes > maxBorderLength)
                {
                    if (searchingFirst)
                    {
                        firstMatchIndex = ByteSearch.IndexOfPattern(rawBuffer, firstPattern, readPosition, availableBytes);

                        if (firstMatchIndex == -1)
                        {
                            // Keeps the last firstPattern.Length bytes as unread, so a start
                            // pattern split across two reads is still found. availableBytes then
                            // equals that length, which is not above maxBorderLength, so a read
                            // follows.
                            readPosition = writePosition - firstPattern.Length;
                            availableBytes = writePosition - readPosition;
                        }
                        else
                        {
                            // A start pattern that ends exactly at writePosition is moved to index
                            // 0 with nothing after it. The frame can then grow from the front of
                            // the array.
                            if (firstMatchIndex + firstPattern.Length == writePosition)
                            {
                                Buffer.BlockCopy(rawBuffer,
                                                 firstMatchIndex,
                                                 rawBuffer, 0,
                                                 firstPattern.Length);

                                firstMatchIndex = 0;
                                writePosition = firstPattern.Length;
                            }

                            readPosition = firstMatchIndex + firstPattern.Length;
                            availableBytes = writePosition - readPosition;

                            searchingFirst = false;
                            searchingLast = true;
                            // continue re-checks the unread count before the end search, because
                            // the start pattern may have consumed every byte read so far.
                            continue;
                        }
                    }

                    if (searchingLast)
                    {
                        lastMatchIndex = ByteSearch.IndexOfPattern(rawBuffer, lastPattern, readPosition, availableBytes);

                        if (lastMatchIndex == -1)
                        {
                            // Keeps the last lastPattern.Length bytes, so an end pattern split
                            // across two reads is found on the next pass.
                            readPosition = writePosition - lastPattern.Length;
                            availableBytes = writePosition - readPosition;
                            lastPatternMissed = true;
                        }
                        else
                        {
                            // readPosition stays on the end pattern rather than moving past it, so
                            // the next start search includes those bytes.
                            readPosition = lastMatchIndex;
                            availableBytes = writePosition - readPosition;
                            searchingFirst = true;
                            searchingLast = false;

                            int packageLength;

                            // Example: start found at 10 (4 bytes), end found at 50 (2 bytes).
                            // NoBorders gives offset 14 and count 36; First gives offset 10 and
                            // count 40; Last gives offset 14 and count 38; Both gives offset 10
                            // and count 42.
                            switch (incomingBorder)
                            {
                                case IncomingBorder.NoBorders:

                                    packageLength = lastMatchIndex -
                                                    (firstMatchIndex + firstPattern.Length);

                                    buffer.SetOffset(firstMatchIndex + firstPattern.Length);
                                    buffer.SetCount(packageLength);

                                    break;

                                case IncomingBorder.First:

                                    packageLength = lastMatchIndex - firstMatchIndex;

                                    buffer.SetOffset(firstMatchIndex);
                                    buffer.SetCount(packageLength);

                                    break;

                                case IncomingBorder.Last:

                                    packageLength = lastMatchIndex + lastPattern.Length -
                                                    (firstMatchIndex + firstPattern.Length);

                                    buffer.SetOffset(firstMatchIndex + firstPattern.Length);
                                    buffer.SetCount(packageLength);

                                    break;

                                case IncomingBorder.Both:

                                    packageLength = lastMatchIndex + lastPattern.Length - firstMatchIndex;

                                    buffer.SetOffset(firstMatchIndex);
                                    buffer.SetCount(packageLength);

                                    break;
                            }

                            // Both indexes are cleared, so the compaction step treats the array as
                            // holding no partial frame until a new start is found.
                            firstMatchIndex = lastMatchIndex = -1;

                            // Leaving the loop returns the shared buffer. Its offset and count
                            // stay valid only until the next ReadFrame moves or overwrites
                            // rawBuffer.
                            break;
                        }
                    }
                }

                if (availableBytes <= maxBorderLength)
                {
                    // When fewer than 102400 bytes are free, a partial frame that starts past
                    // index 0 is slid to the front; its bytes are kept and the space before it is
                    // reclaimed. Example: firstMatchIndex 5000 and writePosition 250000 move
                    // 245000 bytes, and writePosition becomes 245000.
                    if (firstMatchIndex > 0 && bufferCapacity - writePosition < 102400)
                    {
                        Buffer.BlockCopy(rawBuffer, firstMatchIndex, rawBuffer, 0, writePosition - firstMatchIndex);
                        writePosition -= firstMatchIndex;
                        firstMatchIndex = 0;

                        if (lastPatternMissed)
                        {
                            readPosition = writePosition - lastPattern.Length;
                        }
                        else
                        {
                            // If no end search was missed, the end search restarts right after the
                            // start pattern, which now sits at index firstPattern.Length.
                            readPosition = firstPattern.Length;
                        }

                        availableBytes = writePosition - readPosition;
                        lastPatternMissed = false;
                    }

                    // If no frame start has been found, only the unread tail is kept. A frame
                    // already at index 0 is not moved here, so its space grows through ReadMore
                    // instead.
                    if (firstMatchIndex == -1 && bufferCapacity - writePosition < 102400)
                    {
                        Buffer.BlockCopy(rawBuffer, readPosition, rawBuffer, 0, writePosition - readPosition);
                        writePosition -= readPosition;
                        readPosition = 0;
                        availableBytes = writePosition - readPosition;
                    }

                    // May throw EndOfStreamException, which ends ReadFrame without returning a
                    // frame.
                    ReadMore(102400);
                }
            }

            // Also reached on cancellation, in which case the buffer is returned with whatever
            // offset and count it last had.
            return buffer;
        }

        #endregion
    }
}
