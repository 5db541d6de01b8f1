using System;

namespace Gardalor.Archiving
{
    /// <summary>
    /// The first and last video and sound times of one channel in the archive.
    /// </summary>
    [Serializable]
    public partial class ArchiveChannelInfo
    {
        public Guid ChannelId { get; }

        public DateTime? FirstFrameTime { get; set; }

        public DateTime? FirstSoundFrameTime { get; set; }

        public DateTime? LastFrameTime { get; set; }

        public DateTime? LastSoundFrameTime { get; set; }

        public ArchiveChannelInfo(Guid channelId)
        {
            ChannelId = channelId;
        }
    }
}
