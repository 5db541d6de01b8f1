using System;

namespace Gardalor.Archiving.InteractiveSearch
{
    /// <summary>
    /// A search pattern: the serialized index of an object (found on a channel, or drawn by hand).
    /// </summary>
    [Serializable]
    public class IndexatorPattern
    {
        public Guid ChannelId { get; set; }

        public byte[] Index { get; set; }

        /// <summary>Drawn by the operator, not cut from a frame.</summary>
        public bool IsDrawnManually { get; set; }

        /// <summary>Taken from the objects a cross-camera search started from.</summary>
        public bool IsStartedCrossCameraPatterns { get; set; }

        [NonSerialized]
        private object _deserialized;

        /// <summary>The index read back from Index, kept once read (set by the reader of the index format).</summary>
        public object Deserialized { get => _deserialized; set => _deserialized = value; }
    }

    /// <summary>
    /// How the patterns of a search combine: any of them, all of them, their average, or each
    /// pattern searched on every channel.
    /// </summary>
    [Serializable]
    public enum SearchPatternCondition
    {
        OROperation = 0,
        ANDOperation = 1,
        AverageIndex = 2,
        SearchAll = 3
    }

    /// <summary>What a search finds: picture parts of frames or secondary data.</summary>
    [Serializable]
    public enum FramePartType
    {
        Image = 0,
        SecondaryData = 1
    }
}
