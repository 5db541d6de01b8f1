/*
 * Holds a track's default sample values as five 32-bit fields that follow the full-box header,
 * either read from a stream or given directly for writing. Both constructors and Write handle the
 * fields in one fixed order: track id, description index, duration, size, flags. Changing that
 * order in one place without the others would shift every field. The values can be set only at
 * construction, because the setters are private.
 */
namespace Mp4Boxes
{
    public class TrackExtendsBox : FullBox
    {
        private uint defaultSampleDescriptionIndex;

        private uint defaultSampleDuration;

        private uint defaultSampleFlags;

        private uint defaultSampleSize;

        private uint trackId;

        public TrackExtendsBox(uint size, BoxStream stream) : base(size,
            BoxTypes.TrexType, 0u, stream)
        {
            // Fields are read in stream order, which is not the order of the accessors below.
            SetTrackId(stream.ReadUInt32());
            SetDefaultSampleDescriptionIndex(stream.ReadUInt32());
            SetDefaultSampleDuration(stream.ReadUInt32());
            SetDefaultSampleSize(stream.ReadUInt32());
            SetDefaultSampleFlags(stream.ReadUInt32());
        }

        /// <summary>
        /// 32 is the 12-byte full-box header plus five 4-byte fields: 12 + 20.
        /// </summary>
        public TrackExtendsBox(uint trackId, uint sampleDescriptionIndex, uint sampleDuration, uint sampleSize, uint sampleFlags) : base(32u,
            BoxTypes.TrexType)
        {
            SetTrackId(trackId);
            SetDefaultSampleDescriptionIndex(sampleDescriptionIndex);
            SetDefaultSampleDuration(sampleDuration);
            SetDefaultSampleSize(sampleSize);
            SetDefaultSampleFlags(sampleFlags);
        }

        public override void Write(BoxStream stream)
        {
            // Emits only the body, and must mirror the reading constructor's order exactly.
            stream.WriteUInt32(TrackId());
            stream.WriteUInt32(DefaultSampleDescriptionIndex());
            stream.WriteUInt32(DefaultSampleDuration());
            stream.WriteUInt32(DefaultSampleSize());
            stream.WriteUInt32(DefaultSampleFlags());
        }

        public uint DefaultSampleDescriptionIndex()
        {
            return defaultSampleDescriptionIndex;
        }

        private void SetDefaultSampleDescriptionIndex(uint value)
        {
            defaultSampleDescriptionIndex = value;
        }

        public uint DefaultSampleDuration()
        {
            return defaultSampleDuration;
        }

        private void SetDefaultSampleDuration(uint value)
        {
            defaultSampleDuration = value;
        }

        public uint DefaultSampleFlags()
        {
            return defaultSampleFlags;
        }

        private void SetDefaultSampleFlags(uint value)
        {
            defaultSampleFlags = value;
        }

        public uint DefaultSampleSize()
        {
            return defaultSampleSize;
        }

        private void SetDefaultSampleSize(uint value)
        {
            defaultSampleSize = value;
        }

        public uint TrackId()
        {
            return trackId;
        }

        private void SetTrackId(uint value)
        {
            trackId = value;
        }
    }
}
