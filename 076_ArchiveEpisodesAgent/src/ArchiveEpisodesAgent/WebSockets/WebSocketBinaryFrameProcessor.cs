/*
 * Entry point for raw binary WebSocket frames; WebSocketControllerModule registers it per
 * dependency.
 */
using System.Threading.Tasks;
using Gardalor.Common;

namespace ArchiveEpisodesAgent.WebSockets
{
    public class WebSocketBinaryFrameProcessor
    {
        public async Task ProcessFrameAsync(byte[] rawFrameBytes)
        {
            
        }
    }
}
