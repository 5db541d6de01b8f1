/*
 * Builds and caches the handlers for one agent connection from an Autofac lifetime scope, passing
 * the connection's transport and session into each resolution as typed parameters. Command
 * processors are cached per CommandType, and the frame handler is resolved once. On disposal,
 * every cached processor is completed before the scope itself is disposed.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using ArchiveEpisodesAgent.WebSockets;
using Gardalor.Network.WebSockets;
using Autofac;
using Autofac.Core;


namespace AgentCore
{
    class CommandProcessorResolver : IAgentConnection, IAsyncDisposable
    {
        private readonly ILifetimeScope _container;
        private FrameMessageHandler _binaryMessageProcessor;
        private readonly ConcurrentDictionary<CommandType, ICommandProcessor> _commandProcessors = 
            new ConcurrentDictionary<CommandType, ICommandProcessor>();

        public CommandProcessorResolver(ILifetimeScope container)
        {
            _container = container;
        }

        public FrameMessageHandler GetBinaryMessageProcessor(IWebSocketTransport transport)
        {
            // Resolved on the first call only, so the first transport given is kept and transports
            // passed on later calls are ignored.
            return _binaryMessageProcessor ??= _container.Resolve<FrameMessageHandler>(new TypedParameter(typeof(IWebSocketTransport), transport));
        }

        public ICommandProcessor GetCommandProcessor(CommandType type, IWebSocketTransport transport, IArchiveSession session)
        {
            if (_commandProcessors.TryGetValue(type, out var processor))
            {
                return processor;
            }

            processor = CreateCommandProcessor(type, transport, session);

            // Later calls for this type return this instance, even if they pass a different
            // transport or session.
            _commandProcessors[type] = processor;

            return processor;
        }

        private ICommandProcessor CreateCommandProcessor(CommandType type, IWebSocketTransport transport, IArchiveSession session)
        {
            var parameters = new Parameter[]
            {
                new TypedParameter(typeof(IWebSocketTransport), transport),
                new TypedParameter(typeof(IArchiveSession), session)
            };

            return type switch
            {
                CommandType.ArchiveEpisodeUpload => _container.Resolve<ArchiveEpisodeUploadHandler>(parameters),
                CommandType.ArchiveEpisodeDownload => _container.Resolve<ArchiveEpisodeDownloadHandler>(parameters),
                CommandType.KeepAlive => _container.Resolve<KeepAliveHandler>(parameters),
                _ => throw new CommandProcessorNotFoundException()
            };
        }

        public async ValueTask DisposeAsync()
        {
            foreach (var commandProcessor in _commandProcessors.Values)
            {
                // Processors are completed one at a time and before the scope is disposed, so none
                // finishes after the scope that created it is gone.
                await commandProcessor.CompleteAsync();
            }

            _container?.Dispose();
        }
    }
}
