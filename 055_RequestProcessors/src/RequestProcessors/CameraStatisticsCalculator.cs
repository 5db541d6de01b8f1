/*
 * Builds a CameraStatistic snapshot for one camera channel from its live stream statistics and its
 * archive usage. GetStatistic asks the provider for the real-time channel. If one exists,
 * GetStreamStatus computes a StreamStatus for every StreamTypes value from 5-second average
 * bitrates and long-lived subscribers, and these results are folded into one CameraStatus by a
 * fixed priority. Archive space comes from the archive manager when one is given. If there is no
 * live channel, the dictionary stays empty and the status stays Ok.
 */
using Gardalor;
using Gardalor.Config;
using Gardalor.Monitoring;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.Statistics;
using ServerCore;
using System;
using System.Collections.Generic;
using System.Linq;
using StreamStatistics = Gardalor.RealTimeFrameProviding.Statistics.StreamStatistics;

namespace RequestProcessors
{
    public static class CameraStatisticsCalculator
    {
        /// <summary>
        /// Both limits are 60 seconds; the TimeSpan round trip yields the plain number 60.
        /// </summary>
        static readonly double AllowedStreamInactiveSec = TimeSpan.FromSeconds(60.0).TotalSeconds;
        static readonly double AllowedCameraActiveSec = TimeSpan.FromSeconds(60.0).TotalSeconds;

        public static CameraStatistic GetStatistic(SecChannel secChannel, ArchiveManager archiveManager, IRtChannelsProvider provider)
        {
            var dictionary = new Dictionary<StreamTypes, StreamStatus>();
            // Stays 0 when no archive manager is passed.
            var space = 0.0;

            var secChannelId = secChannel.Id;
            var channel = provider.GetRealTimeCameraChannel(secChannelId);
            CameraStatus status = CameraStatus.Ok;
            if (channel != null)
            {
                var stats = channel.GetStreamsStatistics();
                // Enum.GetValues yields every defined member, so the later lookups of Main and the
                // alternatives find an entry.
                foreach (StreamTypes streamType in Enum.GetValues(typeof(StreamTypes)))
                {
                    dictionary[streamType] = GetStreamStatus(
                        streamType,
                        secChannel,
                        channel,
                        stats);
                }
                var anyAudioStreamError = dictionary.Values.Any(streamStats => streamStats.IsErrorOnSound);
                var anyVideoStreamError = dictionary.Values.Any(streamStats => streamStats.IsErrorOnVideo);
                // True once the channel was created at least 60 s ago. Math.Abs makes the sign of
                // the difference irrelevant.
                var LongDisconnect = (Math.Abs((channel.CreateTime - DateTime.UtcNow).TotalSeconds) >= AllowedCameraActiveSec);
                // NotWatched wins over any error. This happens when no stream has a long-lived
                // subscriber for video or sound, or when the channel is younger than 60 s. For
                // example, a channel created 30 s ago is NotWatched even with failing streams.
                if (!dictionary.Values.Any(streamStats => streamStats.IsVideoHasAnySubscribers || streamStats.IsSoundHasAnySubscribers) || !LongDisconnect)
                {
                    status = CameraStatus.NotWatched;
                }
                else if (!anyAudioStreamError && !anyVideoStreamError)
                {
                    status = CameraStatus.Ok;
                }
                else if (dictionary[StreamTypes.Main].IsErrorOnVideo)
                {
                    status = CameraStatus.PrimStreamVideoError;
                }
                else if (dictionary[StreamTypes.Alternative].IsErrorOnVideo)
                {
                    status = CameraStatus.SecStreamVideoError;
                }
                else if (dictionary[StreamTypes.SecondAlternative].IsErrorOnVideo)
                {
                    status = CameraStatus.ThirdStreamVideoError;
                }
                else if (dictionary[StreamTypes.ThirdAlternative].IsErrorOnVideo)
                {
                    status = CameraStatus.FourthStreamVideoError;
                }
                else if (anyAudioStreamError)
                {
                    status = CameraStatus.ErrorOnSound;
                }
            }
            if (archiveManager != null)
            {
                space = archiveManager.ArchiveStatisticHandler.GetPercentUsedSpaceForChannel(secChannelId, MediaTypes.Video);
            }
            // WriteVideoMbps is the bitrate of the stream chosen for archiving. It is 0 when
            // archiving is off or that stream has no entry, as happens when there is no live
            // channel.
            return new CameraStatistic(secChannelId, secChannel.Name,
                dictionary,
                space, status)
            {
                WriteVideoMbps = secChannel.ArchiveEnabled && dictionary.TryGetValue(secChannel.ArchiveStreamType, out var archived) ? archived.BitrateMBPerSec : 0
            };
        }

        private static bool StreamIsAlive(double bitrate)
        {
            // A bitrate of 100 or more counts as alive, so 99.9 is dead and 100 is alive.
            return bitrate >= 100;
        }

        private static StreamStatus GetStreamStatus(StreamTypes streamType, SecChannel secChannel,
            RealTimeCameraChannel channel, ChannelStatistics stats)
        {
            // A channel whose config keeps no settings of the stream has its main stream only (as 029's CameraStreamSettingsProvider).
            bool exist = secChannel.StreamsSettings.TryGetValue(streamType, out var settings) ? settings.IsEnabled : streamType == StreamTypes.Main;
            var streamTypeVideo = streamType.ToVideoChannelStreamType();
            var streamTypeAudio = streamType.ToSoundChannelStreamType();
            // Both bitrates stay 0 when no statistics exist for that stream type, which makes the
            // stream count as not alive.
            var videoBitrate = 0.0;
            var audioBitrate = 0.0;
            StreamStatistics statsVideo;
            if (stats.TryGetStreamStatistics(streamTypeVideo, out statsVideo))
                statsVideo.TryGetAvgFrameBitrate5Sec(out videoBitrate);
            StreamStatistics statsAudio;
            if (stats.TryGetStreamStatistics(streamTypeAudio, out statsAudio))
                statsAudio.TryGetAvgFrameBitrate5Sec(out audioBitrate);
            var videoHasAnySubscribers = channel.AnyLongLivedSubscriber(streamTypeVideo, AllowedStreamInactiveSec);
            var soundHasAnySubscribers = channel.AnyLongLivedSubscriber(streamTypeAudio, AllowedStreamInactiveSec);
            // A stream is alive only if it has a long-lived subscriber and also reaches the
            // bitrate threshold; a stream with traffic but no such subscriber is not alive.
            var isVideoStreamAlive = videoHasAnySubscribers && StreamIsAlive(videoBitrate);
            var isAudioStreamAlive = soundHasAnySubscribers && StreamIsAlive(audioBitrate);
            // Only the video bitrate is reported, converted as value * 8 / 1024 / 1024. For
            // example, 262144 gives 2.0; the audio bitrate is used only for liveness.
            var bitrateMBPerSec = (videoBitrate * 8.0) / 1024.0 / 1024.0;
            return new StreamStatus(exist, bitrateMBPerSec, isVideoStreamAlive, videoHasAnySubscribers, isAudioStreamAlive, soundHasAnySubscribers);
        }
    }
}
