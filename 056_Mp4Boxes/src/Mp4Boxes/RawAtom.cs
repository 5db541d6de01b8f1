/*
 * Keeps an atom's content unparsed by remembering the source stream and its position at
 * construction. On write, it copies those bytes straight to the output, so the source must stay
 * open and readable until then.
 */
using System;

namespace Mp4Boxes
{
    public class RawAtom : Atom
    {
        private long startPosition;

        private BoxStream source;

        public RawAtom(uint size, uint type, ulong largeSize, BoxStream stream) : base(size, type, largeSize)
        {
            SetSource(stream);
            SetStartPosition(stream.GetPosition());
        }

        public override void WriteContent(BoxStream stream)
        {
            if (Source() == null || GetSize() < 8u)
            {
                throw new Exception("FAILURE");
            }

            // The source position is saved and restored so that copying does not disturb a parse
            // in progress. For example, size 100 with an 8-byte header copies 92 bytes.
            var position = Source().GetPosition();
            Source().Seek(StartPosition());
            var count = (int) GetSize() - GetHeaderSize();
            Source().CopyTo(stream, count);
            Source().Seek(position);
        }

        public long StartPosition()
        {
            return startPosition;
        }

        private void SetStartPosition(long value)
        {
            startPosition = value;
        }

        public BoxStream Source()
        {
            return source;
        }

        private void SetSource(BoxStream value)
        {
            source = value;
        }
    }
}
