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
    /// A search over one channel's video archive for a user: from the key frame before the start time on, each frame is
    /// handed to the callback at the pace of its time stamps (divided by the speed), then a notice of the search's end
    /// (with the last frame) when the archive has no more.
    /// </summary>
    public class ArchiveCamera : ArchiveSearcher
    {
        private volatile bool stopped;

        private volatile bool playing;

        public ArchiveCamera(ArchiveFramesReceiverFabric fabric, Guid channelId, User user, object receiverParams, bool withEvents)
        {
            ChannelId = channelId;
        }

        public Guid ChannelId { get; }

        public override void StartSearch(bool forward, double speed, bool withVideo, bool withSound, int queryKind, DateTime startTimeUtc,
            bool keyFramesOnly, bool withEvents, bool loop, SearchTypes searchType)
        {
            var archive = ServerCoreAccessor.GetArchiveService();
            playing = true;
            new System.Threading.Thread(() => Play(archive, startTimeUtc, speed > 0 ? speed : 1, keyFramesOnly)) { IsBackground = true }.Start();
        }

        private void Play(ArchiveManager archive, DateTime startTimeUtc, double speed, bool keyFramesOnly, SearchTypes searchType = SearchTypes.NearestIFrame)
        {
            FrameRef last = null;
            try
            {
                var key = new ArchiveCommon.ArchiveKey(ArchiveTypes.Video, MediaTypes.Video, ChannelId);
                using (var source = archive.GetEventReader(key))
                using (var stream = source.CreateReader(startTimeUtc, searchType))
                using (var reader = archive.CreateFrameReader(stream, key))
                {
                    var clock = System.Diagnostics.Stopwatch.StartNew();
                    DateTime? first = null;
                    while (!stopped)
                    {
                        var chunks = reader.ReadRawFrames(new ArchiveCommon.ChunkRequest { Count = 30, OnlyKeyFrames = keyFramesOnly }, out var status);
                        foreach (var chunk in chunks)
                        {
                            if (stopped || chunk?.Chunk == null)
                                continue;
                            first = first ?? chunk.Chunk.TimeStamp;
                            var due = TimeSpan.FromMilliseconds((chunk.Chunk.TimeStamp - first.Value).TotalMilliseconds / speed) - clock.Elapsed;
                            if (due > TimeSpan.Zero)
                                System.Threading.Thread.Sleep(due);
                            last = new FrameRef(chunk.Chunk, ChannelId);
                            frameCallback?.Invoke(ChannelId, new ArchiveSearchNotification { FoundFrame = last });
                        }
                        if (chunks.Length == 0 || status != ArchiveStorage.MediaStreamStatuses.Normal)
                            break;
                    }
                }
                // The engine's key frame search looks at or before the time: from before the recording, its start.
                if (last == null && !stopped && searchType == SearchTypes.NearestIFrame)
                {
                    Play(archive, startTimeUtc, speed, keyFramesOnly, SearchTypes.Greater);
                    return;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.LogError(ex, "Archive search of channel " + ChannelId);
            }
            playing = false;
            if (!stopped)
                frameCallback?.Invoke(ChannelId, new ArchiveSearchNotification { FoundFrame = last, IsSearchFinished = true, CompletedAt = DateTime.UtcNow });
        }

        public override bool IsIdle() => !playing;

        public override void Stop() => stopped = true;
    }
}
