using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>
    /// A channel's archive frames for an export, read by the server's playback reader (FrameReceiver) from the key frame
    /// before the start on, up to the end of the interval.
    /// </summary>
    public class ChannelFrameProvider : ExportOptions
    {
        /// <summary>How long a read waits for the archive's next frame before it gives up.</summary>
        private const int ReadTimeoutMs = 30000;

        private readonly ArchiveFramesReceiverFabric fabric;
        private readonly IChannelsConfigReader channelsConfigReader;
        private readonly IMultiServerConfigReader multiServerConfigReader;
        private readonly User user;
        private readonly ServerUrls serverUrls;

        public ChannelFrameProvider(ArchiveFramesReceiverFabric fabric, IChannelsConfigReader channelsConfigReader, IMultiServerConfigReader multiServerConfigReader,
            User user, ServerUrls serverUrls)
        {
            this.fabric = fabric;
            this.channelsConfigReader = channelsConfigReader;
            this.multiServerConfigReader = multiServerConfigReader;
            this.user = user;
            this.serverUrls = serverUrls;
        }

        /// <summary>A search over the channel's archive (the episode upload's frames): from the device's archive or not, the channel, with its events.</summary>
        public ArchiveSearcher GetFrameSource(bool fromDevice, Guid channelId, bool withEvents) => new ArchiveCamera(fabric, channelId, user, null, withEvents);

        public override IEnumerable<RawFrameWrapper> ReadFrames(Guid channelId, DateTime from, DateTime to)
        {
            var queue = new DataQueue<object>(2048);
            var receiverParams = new ArchiveFramesReceiverParams(Guid.Empty, channelId, new FrameLink(channelId, from, null), null, Guid.NewGuid(), true, 1.0,
                false, false, false, false, SearchTypes.Nearest, true);
            using (var reader = new FrameReceiver(new FrameReceiverSource(ServerCoreAccessor.GetArchiveService()), receiverParams, queue, 32, ArchiveTypes.Main))
            {
                reader.StartSendingArchiveFrames();
                var started = false;
                while (true)
                {
                    var item = queue.Dequeue(ReadTimeoutMs);
                    if (item == null && (!reader.IsSending || queue.Count == 0))
                        yield break;
                    if (item is ServerTransferDataSplitter splitter && splitter.IsVideoData == true && splitter.IsEndOfData == true)
                        yield break;
                    // Frames before the first key frame can't be decoded: the file starts with a key frame.
                    if (item is RawFrameWrapper frame && frame.IsVideoFrame() && (started || (started = frame.IsIFrame())))
                    {
                        if (frame.TimeStamp > to)
                            yield break;
                        yield return frame;
                    }
                }
            }
        }
    }
}
