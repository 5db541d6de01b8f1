/*
 * Declares an asynchronously disposable store that hands out the binary frame processor and
 * per-command-type processors for a WebSocket connection. The per-command processors are bound to
 * an archive service connection.
 */
using System;
using ArchiveEpisodesAgent.ArchiveEpisodes;

namespace ArchiveEpisodesAgent.WebSockets.CommandProcessors
{
    public interface IArchiveEpisodesCommandProcessorsStorage : IAsyncDisposable
    {
        WebSocketBinaryFrameProcessor GetBinaryMessageProcessor(IConnectionController connectionController);
        
        IWebSocketCommandProcessor GetCommandProcessor(CommandType commandType, IConnectionController connectionController, IArchiveServiceConnection archiveServiceConnection);
    }
}
