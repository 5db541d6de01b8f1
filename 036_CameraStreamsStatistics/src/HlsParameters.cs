using System;
using Gardalor;
using Gardalor.Config;

namespace CameraStreamsStatistics
{
    internal class HlsParameters
    {
        /// <summary>
        /// Playlist server common name
        /// </summary>
        public readonly string PlayListName;

        /// <summary>
        /// Channelidentifier
        /// </summary>
        public readonly Guid ChannelId;

        /// <summary>
        /// Requesting User
        /// </summary>
        public readonly User User;

        /// <summary>
        /// Stream quality
        /// </summary>
        public readonly StreamTypes StreamType;

        /// <summary>
        /// RealTime or archive work flag
        /// </summary>
        public readonly bool IsArchiveMode;

        /// <summary>
        /// Archive replay direction
        /// </summary>
        public readonly bool ArchiveIsForward;

        /// <summary>
        /// Archive replay speed
        /// </summary>
        public readonly double ArchiveSpeed;

        /// <summary>
        /// Archive replay start time or min available timestamp (UTC)
        /// </summary>
        public readonly DateTime ArchiveStartTime;

        /// <summary>
        /// Совместимость playlist
        /// </summary>
        public readonly bool IsExtendedPlayList;

        /// <summary>
        /// Values are stored as given, with no checks.
        /// </summary>
        public HlsParameters(string uniqueName, Guid cameraId, User user, StreamTypes streamTypeParam, bool isArchive, bool isForwardDirectionType, double speedMultipler, DateTime startTime, bool m3u8Extended)
        {
            PlayListName = uniqueName;
            ChannelId = cameraId;
            User = user;
            StreamType = streamTypeParam;
            IsArchiveMode = isArchive;
            ArchiveIsForward = isForwardDirectionType;
            ArchiveSpeed = speedMultipler;
            ArchiveStartTime = startTime;
            IsExtendedPlayList = m3u8Extended;
        }

        public string DescribeParameters()
        {
            // User must be non-null here or this throws.
            return $"ChannelId = {ChannelId}, PlayListName = {PlayListName}, User={User.Name}, StreamType={StreamType}, IsArchiveMode={IsArchiveMode}, ArchiveIsForward={ArchiveIsForward}, ArchiveSpeed={ArchiveSpeed}, EarliestAvailableArchiveStartTime={ArchiveStartTime} ";
        }
    }
}
