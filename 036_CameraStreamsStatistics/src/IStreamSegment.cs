/*
 * Read-only view of a segment's duration, completion and payload, plus a bitrate setter.
 */
namespace CameraStreamsStatistics
{
    internal unsafe interface IStreamSegment
    {
        double Duration { get; }
        bool IsComplete { get; }
        byte[] Payload { get; }
        void SetBitrate(int bitrate);
    }
}
