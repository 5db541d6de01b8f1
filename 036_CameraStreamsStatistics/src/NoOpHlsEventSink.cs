/*
 * Accepts bytes and chunks and discards them, doing nothing.
 */
namespace CameraStreamsStatistics
{
    internal class NoOpHlsEventSink : IPacketHandler
    {
        public void OnBytesReceived(byte[] data)
        {
        }

        public void HandlePacket(HlsChunk chunk)
        {
        }
    }
}
