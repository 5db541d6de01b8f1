/*
 * Adds a media path and an RTSP port to an archive fragment's start and end times. Both are fixed
 * at construction.
 */
using System;
using Gardalor.IpDevices.Storage.Archive;

namespace Basic.Device.Storage.Archive
{
    [Serializable]
    public class ArchiveFragmentWithMediaPathAndPort : ArchiveFragment
    {
        /// <summary>
        /// Left out of serialization, so a deserialized copy has a null path and an RTSP port of 0.
        /// </summary>
        [NonSerialized] private readonly string _mediaPath;

        [NonSerialized] private readonly int _rtspPort;

        public ArchiveFragmentWithMediaPathAndPort(
            DateTime startTime,
            DateTime endTime,
            string mediaPath,
            int rtspPort = 554)
            : base(startTime, endTime)
        {
            _mediaPath = mediaPath;
            _rtspPort = rtspPort;
        }

        public string MediaPath => _mediaPath;

        public int RtspPort => _rtspPort;
    }
}
