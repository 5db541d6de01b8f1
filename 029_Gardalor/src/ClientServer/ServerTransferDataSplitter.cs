using System;

namespace Gardalor.ClientServer
{
    /// <summary>
    /// Marker put between batches of archive frames of one channel: which stream the batch belongs
    /// to (true video, false sound) and whether the stream has ended.
    /// </summary>
    [Serializable]
    public class ServerTransferDataSplitter
    {
        public Guid ChannelId { get; }

        public bool? IsVideoData { get; }

        public bool? IsEndOfData { get; }

        public ServerTransferDataSplitter(Guid channelId, bool? isVideoData, bool? isEndOfData)
        {
            ChannelId = channelId;
            IsVideoData = isVideoData;
            IsEndOfData = isEndOfData;
        }
    }
}
