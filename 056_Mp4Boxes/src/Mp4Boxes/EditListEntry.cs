/*
 * A plain mutable pair of 32-bit values, segment duration and media time, which EditListBox reads
 * and writes in that order. The parameterless constructor leaves both at zero, so callers fill
 * them through the setters.
 */
namespace Mp4Boxes
{
    public class EditListEntry
    {
        private uint _mediaTime;
        private uint _segmentDuration;

        public EditListEntry()
        {
        }

        public EditListEntry(uint segmentDuration, uint mediaTime)
        {
            SetSegmentDuration(segmentDuration);
            SetMediaTime(mediaTime);
        }

        public uint GetMediaTime()
        {
            return _mediaTime;
        }

        public void SetMediaTime(uint mediaTime)
        {
            _mediaTime = mediaTime;
        }

        public uint GetSegmentDuration()
        {
            return _segmentDuration;
        }

        public void SetSegmentDuration(uint segmentDuration)
        {
            _segmentDuration = segmentDuration;
        }
    }
}
