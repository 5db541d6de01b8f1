using System;

namespace ArchiveCommon
{
    /// <summary>
    /// What one read from an archive stream asks for: how many frames, in which direction, key
    /// frames only or not, and at least how many milliseconds between frames (for fast play).
    /// The readers of the archive use several names for the same parameters.
    /// </summary>
    public class ChunkRequest
    {
        public int Count { get; set; } = 1;

        public bool Forward { get; set; } = true;

        public bool OnlyKeyFrames { get; set; }

        public int SkipMilliseconds { get; set; }

        /// <summary>
        /// Where the read starts, when it does not go on from the last one.
        /// </summary>
        public DateTime? Position { get; set; }

        /// <summary>
        /// Also return frames whose write time lies ahead of the read (no waiting for data).
        /// </summary>
        public bool ZeroData { get; set; }

        public bool BreakOnFirstRecordWriteInFutureOrLoop { get; set; }

        public bool DontCrossThinningLayerWriteTimeGap { get; set; }

        public int FramesCount { get => Count; set => Count = value; }

        public int PacketPerToken { get => Count; set => Count = value; }

        public bool IsForward { get => Forward; set => Forward = value; }

        public bool Direction { get => Forward; set => Forward = value; }

        public bool KeyFramesOnly { get => OnlyKeyFrames; set => OnlyKeyFrames = value; }

        public bool Flags { get => OnlyKeyFrames; set => OnlyKeyFrames = value; }

        public int MinIntervalMs { get => SkipMilliseconds; set => SkipMilliseconds = value; }
    }
}
