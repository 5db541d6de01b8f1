/*
 * Defines how a connection hands out a binary-frame handler and per-command processors, each bound
 * to a given transport, while the connection itself is disposed asynchronously.
 */
using System;
using System.Threading.Tasks;
using ArchiveEpisodesAgent.WebSockets;

namespace AgentCore
{
    public interface IAgentConnection : IAsyncDisposable
    {
        FrameMessageHandler GetBinaryMessageProcessor(IWebSocketTransport transport);

        ICommandProcessor GetCommandProcessor(CommandType commandType, IWebSocketTransport transport, IArchiveSession session);
    }

    public interface ICommandProcessor
    {
        void Start();
        Task SendAsync(string json);
        Task CompleteAsync();
    }
}
