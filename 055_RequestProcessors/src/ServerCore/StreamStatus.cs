namespace ServerCore
{
    /// <summary>
    /// One stream of a channel as the statistics see it: whether it is configured, its bitrate, and whether
    /// its video and sound are alive and watched. An existing stream that is not alive is in error.
    /// </summary>
    public class StreamStatus
    {
        public StreamStatus(bool exist, double bitrateMBPerSec, bool isVideoStreamAlive, bool videoHasAnySubscribers,
            bool isAudioStreamAlive, bool soundHasAnySubscribers)
        {
            Exist = exist;
            BitrateMBPerSec = bitrateMBPerSec;
            IsVideoStreamAlive = isVideoStreamAlive;
            IsVideoHasAnySubscribers = videoHasAnySubscribers;
            IsAudioStreamAlive = isAudioStreamAlive;
            IsSoundHasAnySubscribers = soundHasAnySubscribers;
        }

        public bool Exist { get; }
        public double BitrateMBPerSec { get; }
        public bool IsVideoStreamAlive { get; }
        public bool IsAudioStreamAlive { get; }
        public bool IsVideoHasAnySubscribers { get; }
        public bool IsSoundHasAnySubscribers { get; }
        public bool IsErrorOnVideo => Exist && IsVideoHasAnySubscribers && !IsVideoStreamAlive;
        public bool IsErrorOnSound => Exist && IsSoundHasAnySubscribers && !IsAudioStreamAlive;
        public bool IsEnabled => Exist;
        /// <summary>The video bitrate in megabits per second (BitrateMBPerSec is megabits).</summary>
        public double VideoMbps => BitrateMBPerSec;
    }
}
