/*
 * Sample entry read from a stream and tagged with Mp4vType.
 */
namespace Mp4Boxes
{
    public class TextSampleEntry : SampleEntryBox
    {
        public TextSampleEntry(uint size, BoxStream stream, BoxParser parent) : base(size, BoxTypes.Mp4vType, stream, parent)
        {
        }
    }
}
