using System;
using Gardalor;
using Gardalor.RawFrames;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveCommon
{
    /// <summary>
    /// What the archive knows about one stored frame besides its bytes: time, id, encoding and its
    /// place after the last key frame (EntryCount, 0 for a key frame). The archive record header
    /// keeps Timestamp (as Kind) and EntryCount (as Format).
    /// </summary>
    [Serializable]
    public class ChunkInfo
    {
        public DateTime Timestamp;

        public int EntryCount;

        public FrameId Id;

        public FrameEncodingFormats EncodingFormat;

        private bool hasBFrames;

        public ChunkInfo(DateTime timestamp, FrameId id, int dependenciesCount, FrameEncodingFormats encodingFormat, bool hasBFrames)
        {
            Timestamp = timestamp;
            Id = id;
            EntryCount = dependenciesCount;
            EncodingFormat = encodingFormat;
            this.hasBFrames = hasBFrames;
        }

        public DateTime Time => Timestamp;

        public DateTime TimeStamp => Timestamp;

        public DateTime Kind => Timestamp;

        public int Format => EntryCount;

        public int FrameIndex => EntryCount;

        public int DependenciesCount => EntryCount;

        public bool GetHasBFrames() => hasBFrames;

        /// <summary>
        /// P and B frames depend on the frames before them.
        /// </summary>
        public bool HasDependency() => EncodingFormat.IsDependentFrame();
    }
}
