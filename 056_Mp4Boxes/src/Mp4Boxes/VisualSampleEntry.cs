/*
 * VisualSampleEntry passes its box type through to SampleEntryBase, while VideoSampleEntry fixes
 * that type to Mp4sType.
 */
namespace Mp4Boxes
{
    public class VisualSampleEntry : SampleEntryBase
    {
        public VisualSampleEntry(uint size, uint type, BoxStream stream, BoxParser parent) : base(size, type, stream, parent)
        {
        }
    }

    public class VideoSampleEntry : VisualSampleEntry
    {
        public VideoSampleEntry(uint size, BoxStream stream, BoxParser parent) : base(size, BoxTypes.Mp4sType, stream, parent)
        {
        }
    }
}
