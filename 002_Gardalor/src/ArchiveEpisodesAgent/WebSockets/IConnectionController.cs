/*
 * Declares how processors reply to a WebSocket client: command responses, raw bytes, or closing
 * with a status and message.
 */
using System.Net.WebSockets;
using System.Threading.Tasks;

namespace ArchiveEpisodesAgent.WebSockets
{
    public interface IConnectionController
    {
        Task SendCommandResponseAsync(CommandResponse commandResponse);
        
        Task SendBytesAsync(byte[] bytes);

        Task CloseConnectionAsync(WebSocketCloseStatus status, string errorMessage);
    }
}
