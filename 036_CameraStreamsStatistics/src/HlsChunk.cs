/*
 * Immutable description of one finished HLS segment: its name, payload bytes, duration in
 * milliseconds, start and end times and segment flags, built by the custom IO fabric and handed to
 * a packet handler.
 */
namespace CameraStreamsStatistics
{
    internal class HlsChunk
    {
        public readonly string Name;

        public readonly byte[] Data;

        public readonly double DurationMs;

        public readonly System.DateTime StartTime;

        public readonly System.DateTime EndTime;

        public readonly int Flags;

        public HlsChunk(string name, byte[] data, double durationMs, System.DateTime startTime, System.DateTime endTime, int flags)
        {
            Name = name;
            Data = data;
            DurationMs = durationMs;
            StartTime = startTime;
            EndTime = endTime;
            Flags = flags;
        }
    }
}
