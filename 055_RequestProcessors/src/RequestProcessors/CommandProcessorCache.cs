/*
 * Caches WebSocket command processors per CommandType, resolving them from a lifetime scope begun
 * on the given locator. GetCommandProcessor resolves and initializes a processor the first time a
 * type is asked for and returns the cached instance after that. InitializeAsync walks every cached
 * processor and awaits its ReleaseAsync, and Dispose disposes the scope.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ClientServer.WebSockets;
using Logging;
using ServerCore;

namespace RequestProcessors
{
	internal class CommandProcessorCache : ICommandHost, IAnalyticsLifecycle, IDisposable
	{
		private readonly IRequestProcessorLocator _requestProcessorLocator;
		private readonly ConcurrentDictionary<CommandType, CommandProcessor> _commandProcessors = new ConcurrentDictionary<CommandType, CommandProcessor>();
		private readonly Logger         _logger                = LoggerFactory.GetLogger("WsCommandProcessors");

		public CommandProcessorCache(IRequestProcessorLocator container)
		{
			// The cache holds this child scope, not the locator passed in, and Dispose releases
			// only the scope.
			_requestProcessorLocator = container.BeginLifetimeScope();
		}

		public CommandProcessor GetCommandProcessor(CommandType commandType, CommandContext command)
		{
			// On a hit, the processor resolved with the first context for this type is returned,
			// and the context passed now goes unused.
			if (_commandProcessors.TryGetValue(commandType, out var processor))
			{
				return processor;
			}
			
			processor = ResolveProcessor(commandType, command);
			// The processor is cached before Initialize runs, so if Initialize throws, the
			// uninitialized processor stays cached and is returned on the next call.
			_commandProcessors[commandType] = processor;
			processor.Initialize();
			
			return processor;
		}

		public async Task InitializeAsync()
		{
			foreach (var checkProcessor in _commandProcessors.Values)
			{
				try
				{
					// A failing release is logged and the loop goes on, so one faulty processor
					// does not stop the rest from being released.
					await checkProcessor.ReleaseAsync();
				}
				catch (Exception exception)
				{
					_logger.LogException(exception, "Error during release command processor");
				}
			}
		}

		private CommandProcessor ResolveProcessor(CommandType commandType, CommandContext command)
		{
			return _requestProcessorLocator.GetWebSocketCommandProcessor(commandType, command);
		}

		public void Dispose()
		{
			((IDisposable)_requestProcessorLocator)?.Dispose();
		}
	}
}
