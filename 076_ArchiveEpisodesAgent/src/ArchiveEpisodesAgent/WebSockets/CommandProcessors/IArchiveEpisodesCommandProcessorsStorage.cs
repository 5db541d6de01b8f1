/*
 * Supplies processors for incoming WebSocket traffic: one for binary frames and one per command
 * type. Command processors also receive the archive-service connection, and the storage is
 * disposed asynchronously.
 */
using ArchiveEpisodesAgent.ArchiveEpisodes;
using System;

namespace ArchiveEpisodesAgent.WebSockets.CommandProcessors
{
    public interface IArchiveEpisodesCommandProcessorsStorage : IAsyncDisposable
    {
        WebSocketBinaryFrameProcessor GetBinaryMessageProcessor(
            IConnectionController connectionController);

        IWebSocketCommandProcessor GetCommandProcessor(
            CommandType commandType,
            IConnectionController connectionController,
            IArchiveServiceConnection archiveServiceConnection);
    }
}
