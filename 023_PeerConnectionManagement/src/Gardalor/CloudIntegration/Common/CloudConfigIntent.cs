/*
 * Says whether config targets the cloud, peers or both; PeerAndCloud's value 3 equals Cloud (1) OR
 * Peer (2).
 */
namespace Gardalor.CloudIntegration.Common
{
    internal enum CloudConfigIntent
    {
        None = 0,
        Cloud = 1,
        Peer = 2,
        PeerAndCloud = 3
    }
}
