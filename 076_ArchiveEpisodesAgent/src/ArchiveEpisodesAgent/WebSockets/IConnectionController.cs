/*
 * Outbound side of one WebSocket client: it sends command responses or raw bytes, and closes the
 * socket with a status and message.
 */
using System.Net.WebSockets;
using System.Text.Json;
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
