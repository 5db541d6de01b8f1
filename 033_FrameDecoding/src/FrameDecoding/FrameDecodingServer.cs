/*
 * Serves decoding subscriptions to external clients that talk to it over shared memory. Outside
 * design mode, the constructor starts a background task that creates a CommandListener, retrying
 * until it works, and then loops to drop clients that have been idle too long. HandleRequest sends
 * each command to the ClientCommandsProcessor for its client id, creating one on first contact.
 * Each processor gets this server, and the ISessionFactory members keep one
 * DecodingSubscriptionManager per reader and channel key. Dispose cancels the shared token, tears
 * down the listener, processors and sessions, and raises Disposed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.RealTimeFrameProviding;
using BufferContracts;
using Contracts;

namespace FrameDecoding
{
	internal class FrameDecodingServer : IStreamRequestHandler, IServer, IDisposable, ISessionFactory
	{
		private readonly Logger logger;
		private readonly IRawFramesProviderSource rawFramesProviderSource;
		private readonly FrameDecodingService frameDecodingService;
		private readonly ISharedMemoryFactory sharedMemoryFactory;
		private CommandListener commandListener;
		/// <summary>
		/// One token stops the startup retries and the cleanup loop, and makes HandleRequest reject
		/// commands once Dispose has run.
		/// </summary>
		private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
		private readonly object syncRoot = new object();
		/// <summary>
		/// This is a plain Dictionary, so every read and write happens under syncRoot.
		/// </summary>
		private readonly Dictionary<Guid, ClientCommandsProcessor> clientProcessors = new Dictionary<Guid, ClientCommandsProcessor>();
		/// <summary>
		/// This is concurrent because the ISessionFactory members use it without taking syncRoot.
		/// </summary>
		private readonly ConcurrentDictionary<ChannelReaderKey, DecodingSubscriptionManager> sessions = new ConcurrentDictionary<ChannelReaderKey, DecodingSubscriptionManager>();

		public event EventHandler Disposed;

		public FrameDecodingServer(FrameDecodingService frameDecodingService, ISharedMemoryFactory sharedMemoryFactory, IRawFramesProviderSource rawFramesProviderSource = null)
		{
			if(frameDecodingService == null)
			{
				throw new ArgumentNullException("frameDecodingService");
			}

			if(sharedMemoryFactory == null)
			{
				throw new ArgumentNullException("sharedMemoryBuffersFactory");
			}

			this.frameDecodingService = frameDecodingService;
			this.sharedMemoryFactory = sharedMemoryFactory;
			this.rawFramesProviderSource = rawFramesProviderSource;
			logger = ErrorReporter.GetLogger("DecodingServer");
			if(!RuntimeInfo.IsDesignMode())
			{
				Task.Run(StartSubsystem);
			}
		}

		public void Dispose()
		{
			try
			{
				// Cancelling before taking the lock makes any HandleRequest that gets the lock
				// afterwards throw OperationCanceledException instead of creating a new processor.
				cancellation.Cancel();
				commandListener?.Dispose();
				lock(syncRoot)
				{
					foreach(ClientCommandsProcessor processor in clientProcessors.Values)
					{
						processor.Dispose();
					}
					clientProcessors.Clear();
					foreach(DecodingSubscriptionManager session in sessions.Values)
					{
						session.Dispose();
					}
					sessions.Clear();
				}
				// The factory subscribes here to dispose the paired embedded server.
				Disposed?.Invoke(this, EventArgs.Empty);
			}
			catch(Exception ex)
			{
				logger.Error(ex, "Error DECODINGSERVER-> DISPOSE");
			}
		}

		/// <summary>
		/// The command is dispatched by its runtime type. The processor is found or created before
		/// dispatch, so the first command of any kind from a new client id registers that client.
		/// </summary>
		CommandResponse IStreamRequestHandler.HandleRequest(CommandRequest command)
		{
			lock(syncRoot)
			{
				// After Dispose this throws OperationCanceledException back to the caller.
				cancellation.Token.ThrowIfCancellationRequested();
				ClientCommandsProcessor processor = GetOrCreateProcessor(command.GetClientId());
				AttachSubscriberCommand attachCommand = command as AttachSubscriberCommand;
				if(attachCommand != null)
				{
					logger.Info("Received a command to add a subscriber with an identifier " + string.Format("{0} ", attachCommand.GetSubscriptionParameters().GetSubscriber().Id) + string.Format("on the channel with id {0} ", attachCommand.GetSubscriptionParameters().GetChannelId()) + string.Format("from client with id {0}", attachCommand.GetClientId()));
					return processor.AttachSubscriber(attachCommand);
				}
				DetachSubscriberCommand detachCommand = command as DetachSubscriberCommand;
				if(detachCommand != null)
				{
					logger.Info(string.Format("Received a command to delete a subscriber with an identifier {0} ", detachCommand.GetSubscriberId()) + string.Format("From channel with identifier {0} ", detachCommand.GetChannelId()) + string.Format("from customer with identifier {0}", detachCommand.GetClientId()));
					return processor.DetachSubscriber(detachCommand);
				}
				HeartbeatCommand heartbeatCommand = command as HeartbeatCommand;
				if(heartbeatCommand != null)
				{
					logger.Info(string.Format("Received Keep-Alive Message from the client {0}", heartbeatCommand.GetClientId()));
					return processor.Heartbeat(heartbeatCommand);
				}
				logger.Info("Received an unknown command on the decoding server " + command.GetType().FullName);
				throw new ArgumentOutOfRangeException("command");
			}
		}

		IStreamSession ISessionFactory.CreateSession(SubscriptionParameters parameters, IRawFramesProvider provider)
		{
			DecodingSubscriptionManager session = new DecodingSubscriptionManager(frameDecodingService, provider, sharedMemoryFactory, logger);
			ChannelReaderKey key = new ChannelReaderKey(parameters.GetReaderId(), parameters.GetChannelId());
			// Replaces any session already stored under the same key and disposes the replaced one.
			DecodingSubscriptionManager previous = null;
			// If the key already holds S1, the new S2 replaces it and S1 is disposed. On a first
			// insert, previous stays null. Under contention the update delegate may run more than
			// once, but previous keeps the last replaced value.
			sessions.AddOrUpdate(key, session, (k, old) => { previous = old; return session; });
			if(previous != null && previous != session)
			{
				previous.Dispose();
			}
			return session;
		}

		/// <summary>
		/// Despite its name, this creates nothing: it returns the stored session for the key or
		/// null.
		/// </summary>
		IStreamSession ISessionFactory.CreateSessionForRequest(ChannelReaderKey key)
		{
			DecodingSubscriptionManager session;
			if(sessions.TryGetValue(key, out session))
			{
				return session;
			}
			return null;
		}

		void ISessionFactory.CloseSession(ChannelReaderKey key)
		{
			DecodingSubscriptionManager session;
			// TryRemove lets only one caller get, and dispose, a given session. A key that is not
			// present is a no-op.
			if(sessions.TryRemove(key, out session))
			{
				session.Dispose();
			}
		}

		/// <summary>
		/// Retries back off over time. For the first 15 seconds, failures retry every 1 second
		/// without logging. After that, each failure is logged and the retry interval is 5 seconds.
		/// </summary>
		private async Task RunSubsystemAsync()
		{
			try
			{
				Stopwatch stopwatch = Stopwatch.StartNew();
				while(!cancellation.IsCancellationRequested)
				{
					try
					{
						commandListener = new CommandListener(this, sharedMemoryFactory, logger);
						// A server disposed while its listener was being made gives the listener
						// back here (Dispose found none to dispose).
						if(cancellation.IsCancellationRequested)
						{
							commandListener.Dispose();
							return;
						}
						// Once the listener exists, this task stays in the cleanup loop until
						// cancellation.
						await CleanupInactiveClientsAsync().ConfigureAwait(false);
						return;
					}
					catch(Exception ex)
					{
						bool longFailure = stopwatch.ElapsedMilliseconds > 15000;
						if(longFailure)
						{
							logger.Error(ex, "Failed to start the subsystem of decoding server: Another instance of the decoding server subsystem is possible.");
						}
						await Task.Delay(longFailure ? 5000 : 1000, cancellation.Token).ConfigureAwait(false);
					}
				}
			}
			catch(OperationCanceledException)
			{
			}
			catch(Exception ex)
			{
				ErrorReporter.Report(ex, "Unforeseen error when running the decoding server subsystem");
			}
		}

		/// <summary>
		/// This must run under syncRoot because clientProcessors is not thread-safe. HandleRequest
		/// is its only caller.
		/// </summary>
		private ClientCommandsProcessor GetOrCreateProcessor(Guid clientId)
		{
			ClientCommandsProcessor processor;
			if(!clientProcessors.TryGetValue(clientId, out processor))
			{
				processor = new ClientCommandsProcessor(clientId, this, sharedMemoryFactory, logger, rawFramesProviderSource);
				clientProcessors[clientId] = processor;
			}
			return processor;
		}

		/// <summary>
		/// Every LongTimeout, this scans the processors and disposes those whose last activity is
		/// older than LongTimeout. The delay is not given the token, so shutdown waits out the
		/// current delay and then exits at the loop check.
		/// </summary>
		private async Task CleanupInactiveClientsAsync()
		{
			while(!cancellation.IsCancellationRequested)
			{
				try
				{
					await Task.Delay(ChannelDefaults.LongTimeout).ConfigureAwait(false);
				}
				catch(TaskCanceledException)
				{
					return;
				}
				lock(syncRoot)
				{
					// Ids are collected first because a Dictionary cannot be changed while it is
					// being enumerated.
					List<Guid> inactiveClients = new List<Guid>();
					foreach(ClientCommandsProcessor processor in clientProcessors.Values)
					{
						if(ClientActivityChecker.IsExpired(processor.GetLastActivityTick(), ChannelDefaults.LongTimeout.TotalMilliseconds))
						{
							logger.Info(string.Format("Deleting an external client with an identifier {0} with all subscribers ", processor.GetClientId()) + "In the form of inactivity");
							inactiveClients.Add(processor.GetClientId());
						}
					}
					foreach(Guid clientId in inactiveClients)
					{
						ClientCommandsProcessor processor;
						if(clientProcessors.TryGetValue(clientId, out processor))
						{
							clientProcessors.Remove(clientId);
							// The processor is already out of the dictionary. A failure here is
							// only logged as a warning, so the remaining idle clients are still
							// removed.
							try
							{
								processor.Dispose();
							}
							catch(Exception ex)
							{
								logger.Warning(ex, string.Format("Ошибка при Deleting an external client with an identifier {0} with all subscribers ", processor.GetClientId()) + "In the form of inactivity");
							}
						}
					}
				}
			}
		}

		private Task StartSubsystem()
		{
			return RunSubsystemAsync();
		}
	}
}
