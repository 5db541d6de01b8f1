/*
 * Contract with a single method that takes HlsChunk values.
 */
namespace CameraStreamsStatistics
{
    internal interface IPacketHandler
    {
        void HandlePacket(HlsChunk chunk);
    }
}
