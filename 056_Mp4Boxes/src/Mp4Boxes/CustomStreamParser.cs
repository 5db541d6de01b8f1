/*
 * Finds signature-framed packets in a byte stream and passes each header and payload to
 * FrameHandler. Parse must come first: it builds the packet context over the base buffer and takes
 * the label and enable flag from a StreamParseContext. Run then installs a new THeader and calls
 * ReadFrame in a loop until cancellation. ReadFrame searches for the header signature and lets the
 * header decode itself from rawBuffer. It skips false matches, waits until the whole packet is
 * buffered, then points the packet data at the payload and advances past the packet.
 */
using System;
using Gardalor.IpDevices.Exceptions;
using Basic.Parsing.TransportLevel.Custom;


namespace Mp4Boxes
{
    public class CustomStreamParser : FrameParserBase
    {
        #region Properties

        public PacketReceivedHandler FrameHandler { get; set; }

        /// <summary>
        /// Set from the StreamParseContext in Parse; stays null when Parse received no state.
        /// </summary>
        protected ParserState state;

        /// <summary>
        /// Copied from state.IsEnabled() in Parse; when true, Run logs unexpected errors and
        /// returns instead of throwing.
        /// </summary>
        private bool _initialized;
        private CustomHeaderBase _chead;
        /// <summary>
        /// ReadFrame returns this same instance on every call rather than a new packet.
        /// </summary>
        private CustomHeaderContext _currentPacket;
        private bool _isCorrect;
        private StreamParseContext _stream;
        /// <summary>
        /// Counts reported incorrect headers; only the first 10 are reported and the count is not
        /// reset.
        /// </summary>
        private int incorrectPacketsCount;
        private readonly ErrorReporter _throttledLog = new ErrorReporter(1800000, false);

        #endregion

        public override Basic.Parsing.TransportLevel.ParserType ParserType
        {
            get { return Basic.Parsing.TransportLevel.ParserType.SingleParserV3; }
        }

        public override void Parse(ParserParametersBase a)
        {
            base.Parse(a);
            // SetHeader and ParseFrames both call _currentPacket.SetHeader, so Parse must run
            // before either of them.
            _currentPacket = new CustomHeaderContext(null, buffer);
            _stream = a as StreamParseContext;
            // Without a state object the label is left unchanged and _initialized keeps its
            // previous value, false on a new parser.
            if (_stream != null && _stream.State != null)
            {
                state = _stream.State;
                SetLabel(state.GetText());
                _initialized = state.IsEnabled();
            }
        }


        public virtual void SetHeader<THeader>() where THeader : CustomHeaderBase, new()
        {
            _chead = new THeader();
            _currentPacket.SetHeader(_chead); // Сообщяем сразу в пакет, что заголовок "корректный" (для подсчета байт)
            maxBorderLength = _chead.MinRecievedBytes;
        }

        public virtual void Run<THeader>(System.Threading.CancellationToken cancellationToken) where THeader : CustomHeaderBase, new()
        {
            // Authorization and end-of-stream exceptions pass through unchanged; every other
            // exception is wrapped below.
            try
            {
                this.ParseFrames<THeader>(cancellationToken);
            }
            // Перепускаем исключения вышележащим модулям, которые обрабатывают метод Run() в наследованных CustomStreamParserV3, где обработка идет раздельно
            catch (UnauthorizedException) { throw; }
            catch (System.IO.EndOfStreamException) { throw; }
            catch (Exception ex)
            {
                // Captures readPosition, availableBytes and writePosition at the moment of
                // failure.
                var _customEx = new CustomParserException(ex, readPosition, availableBytes, writePosition);

                // An enabled state turns the error into a log entry and ends Run normally;
                // otherwise the wrapped exception propagates.
                if (!_initialized)
                {
                    throw _customEx;
                }
                LogHelper.LogException(_customEx, "{4EE880A5-20F3-4D43-9EA7-C88FDB70E2E6}");
            }
        }


        protected virtual void ParseFrames<THeader>(System.Threading.CancellationToken cancellationToken) where THeader : CustomHeaderBase, new()
        {
            // A fresh THeader is installed here even if SetHeader was called, so Run alone is
            // enough after Parse.
            _chead = new THeader();
            _currentPacket.SetHeader(_chead); // Сообщяем сразу в пакет, что заголовок "корректный" (для подсчета байт)
            maxBorderLength = _chead.MinRecievedBytes;


            // The token is not passed into ReadFrame, so cancellation is observed only after a
            // frame completes.
            while (!cancellationToken.IsCancellationRequested)
            {
                _currentPacket = ReadFrame();


                // With no handler set, frames are still read and then dropped.
                if (FrameHandler != null)
                {
                    FrameHandler.Invoke(_currentPacket.GetHeader(), _currentPacket.GetData());
                }

            }
        }

        public virtual CustomHeaderContext ReadFrame()
        {
            // Loops until a header passes IsCorrect; each rejected candidate moves readPosition
            // past its signature so the next search cannot match the same bytes.
            _isCorrect = false;
            while (!_isCorrect)
            {
                // Ищем сигнатуру заголовка
                ReadUntilPattern(_chead.Signature);
                // Инициализируем заголовок
                _chead.Initialize(rawBuffer, readPosition);
                _isCorrect = _chead.IsCorrect();
                if (!_isCorrect)
                {
                    readPosition += _chead.Signature.Length;
                    if (incorrectPacketsCount < 10)
                    {
                        _throttledLog.Report(
                            "IncorrectHeader",
                            "Package with incorrect heading",
                            false);
                        incorrectPacketsCount++;
                    }

                    // Recomputed so the unread count matches the moved readPosition.
                    availableBytes = writePosition - readPosition;
                    continue;
                }

                // Keeps reading until the whole packet, header plus payload, is buffered: with
                // PacketLength 5000 and 1200 unread bytes, reads continue until availableBytes
                // reaches 5000.
                while (availableBytes < _chead.PacketLength)
                {
                    // Если область для записи пакета данных слишком мала, перемещаем данные в ней в начало массива
                    if (bufferCapacity - writePosition < 0x19000)
                    {
                        // When fewer than 0x19000 (102400) bytes are free after writePosition, the
                        // same figure as the ReadMore argument, the unread tail moves to index 0;
                        // e.g. readPosition 900000 with 4000 unread bytes becomes readPosition 0,
                        // writePosition 4000.
                        Buffer.BlockCopy(rawBuffer, readPosition, rawBuffer, 0, availableBytes);
                        readPosition = 0;
                        writePosition = availableBytes;
                    }

                    ReadMore(100 * 1024);
                }

                // Если заголовок корректный, создаем новый пакет
                _currentPacket.GetData().Offset = readPosition + _chead.HeaderLength;
                // The payload starts after the header: readPosition 100, HeaderLength 16 and
                // PayloadLength 984 give Offset 116, Count 984.
                _currentPacket.GetData().Count = _chead.PayloadLength;
                // Advancing by PacketLength puts readPosition on the first byte after this packet.
                readPosition += _chead.PacketLength;

                availableBytes = writePosition - readPosition;
            }

            return _currentPacket;
        }

    }
}
