/*
 * Defers copying an MdatType box's bytes. The constructor records the source stream and its
 * current position. WriteContent later seeks back there and copies the data out.
 */
using Basic.NetCore.Debian;

namespace Mp4Boxes
{
    public class LargeSizeDataBox : Atom
    {
        long largeSize;
        private BoxStream sourceStream;

        public LargeSizeDataBox(uint size, ulong dataOffset, BoxStream stream) : base(size, BoxTypes.MdatType, dataOffset)
        {
            this.SetStream(stream);
            // The position is captured when the constructor runs, so the stream must sit at the
            // intended start at that moment.
            SetLargeSize((long)stream.GetPosition());
        }

        public override void WriteContent(BoxStream stream)
        {
            byte[] sampleEntryRawData = new byte[(int)this.GetSize()];
            GetStream().Seek(GetLargeSize());
            GetStream().ReadBytes(sampleEntryRawData, sampleEntryRawData.Length);
            // GetSize() bytes are read, but the first 8 are skipped; a size of 100 writes 92
            // bytes.
            stream.WriteBytes(sampleEntryRawData, 8, sampleEntryRawData.Length - 8);
        }

        public long GetLargeSize()
        {
            return largeSize;
        }

        private void SetLargeSize(long value)
        {
            largeSize = value;
        }

        public BoxStream GetStream()
        {
            return sourceStream;
        }

        private void SetStream(BoxStream value)
        {
            sourceStream = value;
        }
    }
}
