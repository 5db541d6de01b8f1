/*
 * Creates command processors on demand and caches one per CommandType, resolving them from an
 * Autofac lifetime scope with the connection controller and the archive service connection as
 * typed parameters. The binary frame processor is resolved once, on the first call, and then
 * reused. DisposeAsync calls ReleaseAsync on every cached processor and then disposes the scope,
 * so nothing resolved here should be used afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Gardalor.Network.WebSockets;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.WebSockets.WebSocketsBase;
using Autofac;
using Autofac.Core;

namespace ArchiveEpisodesAgent.WebSockets.CommandProcessors
{
    internal class ArchiveEpisodesCommandProcessorsStorage : IArchiveEpisodesCommandProcessorsStorage, IAsyncDisposable
    {
        private readonly ILifetimeScope _scope;
        private readonly ConcurrentDictionary<CommandType, IWebSocketCommandProcessor> _commandProcessorsCache
            = new ConcurrentDictionary<CommandType, IWebSocketCommandProcessor>();

        private WebSocketBinaryFrameProcessor _webSocketBinaryFrameProcessor;

        public ArchiveEpisodesCommandProcessorsStorage(ILifetimeScope scope)
        {
            _scope = scope;
        }

        /// <summary>
        /// The controller passed on the first call is the one bound into the cached processor.
        /// Later calls return that same instance, whatever controller they pass.
        /// </summary>
        public WebSocketBinaryFrameProcessor GetBinaryMessageProcessor(IConnectionController connectionController)
        {
            if (_webSocketBinaryFrameProcessor != null)
            {
                return _webSocketBinaryFrameProcessor;
            }
            
            _webSocketBinaryFrameProcessor = _scope.Resolve<WebSocketBinaryFrameProcessor>(
                new TypedParameter(typeof(IConnectionController), connectionController)
            );
            return _webSocketBinaryFrameProcessor;
        }
        
        /// <summary>
        /// The first request for a CommandType creates its processor, and every later request for
        /// that type gets the cached one. The controller and connection passed on later calls are
        /// therefore ignored.
        /// </summary>
        public IWebSocketCommandProcessor GetCommandProcessor(
            CommandType commandType, IConnectionController connectionController, IArchiveServiceConnection archiveServiceConnection)
        {
            bool isProcessorInCache = _commandProcessorsCache.TryGetValue(commandType, out var commandProcessor);
            if (isProcessorInCache)
                return commandProcessor;
            commandProcessor = CreateCommandProcessor(commandType, connectionController, archiveServiceConnection);
            _commandProcessorsCache[commandType] = commandProcessor;
            return commandProcessor;
        }

        public async ValueTask DisposeAsync()
        {
          foreach (var commandProcessor in _commandProcessorsCache.Values)
          {
              await commandProcessor.ReleaseAsync();
          }
          _scope?.Dispose();
        }

        private IWebSocketCommandProcessor CreateCommandProcessor(
            CommandType commandType,
            IConnectionController connectionController,
            IArchiveServiceConnection archiveServiceConnection)
        {
            var parameters = new Parameter[]
            {
                new TypedParameter(typeof(IConnectionController), connectionController),
                new TypedParameter(typeof(IArchiveServiceConnection), archiveServiceConnection),
            };
            // Any CommandType outside these three throws CommandProcessorNotFoundException, which
            // the connection controller answers with an "unknown command" error.
            switch (commandType)
            {
                case CommandType.ArchiveEpisodeUpload:
                    return _scope.Resolve<ArchiveEpisodeUploadCommandProcessor>(parameters);
                case CommandType.KeepAlive:
                    return _scope.Resolve<KeepAliveCommandProcessor>(parameters);
                case CommandType.ArchiveEpisodeDownload:
                    return _scope.Resolve<ArchiveEpisodeDownloadCommandProcessor>(parameters);
                default:
                    throw new CommandProcessorNotFoundException();
            }
        }
    }
}
