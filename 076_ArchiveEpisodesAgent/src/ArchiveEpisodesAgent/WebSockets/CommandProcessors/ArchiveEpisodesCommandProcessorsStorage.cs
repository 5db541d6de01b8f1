/*
 * Looks up a command processor for a command type, a connection and an archive service connection,
 * and a binary message processor for a connection. It is disposed asynchronously. Here both
 * lookups return null and DisposeAsync completes without doing any work, so callers receive no
 * processor.
 */
using System;
using System.Net.WebSockets;
using System.Threading.Tasks;

using Microsoft. Extensions.Logging;

using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.WebSockets.Exceptions;
using ArchiveEpisodesAgent.WebSockets.CommandProcessors;

namespace ArchiveEpisodesAgent.WebSockets.CommandProcessors
{
	internal class ArchiveEpisodesCommandProcessorsStorage : IAsyncDisposable, IArchiveEpisodesCommandProcessorsStorage
    {
        public IWebSocketCommandProcessor GetCommandProcessor(CommandType commandType, IConnectionController connectionController,
            IArchiveServiceConnection archiveServiceConnection)
        {
            return null;
        }

        public WebSocketBinaryFrameProcessor GetBinaryMessageProcessor(IConnectionController connectionController)
        {
            return null;
        }

        public async ValueTask DisposeAsync()
        {
        }
    }
}
