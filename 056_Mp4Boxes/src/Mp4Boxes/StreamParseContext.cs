/*
 * Parser parameters for a stream plus an optional ParserState; CustomStreamParser.Parse reads
 * State to set its label and error policy and skips both when it is null.
 */
using System.IO;
using Mp4Boxes;

namespace Mp4Boxes
{
    public class StreamParseContext : ParserParametersBase
    {
        private ParserState _state;

        public ParserState State
        {
            get { return _state; }
            set { _state = value; }
        }

        public StreamParseContext()
        {
        }

        public StreamParseContext(Stream stream, ParserState settings = null)
            : base(stream)

        {
            State = settings;
        }
    }
}
