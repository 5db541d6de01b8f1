/*
 * Owns an in-process DecodingServer2 and hands it out through GetDecodingServer. The constructor
 * also starts two background loops that share one cancellation token. One loop polls every 5
 * seconds for a decoding server process by its named mutexes and launches the executable when
 * neither mutex is found. The other retries every 5 seconds until it holds the named client mutex,
 * and the file lock where one is needed, so other processes can see this client. Dispose shuts
 * down the server, cancels both loops and releases the mutex and lock.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Config;
using Gardalor.DecodingSystem;
using Gardalor.Decoders;
using Gardalor.Util;
using BufferContracts;
using Contracts;

namespace FrameDecoding
{
	internal sealed class DecodingServerHost : IStreamsService, IDecodingFactory, IDisposable
	{
		private readonly IPlatformServicesProvider _platformServicesProvider;

		/// <summary>
		/// Cancelled only by Dispose. Both loops check it at the top of each pass.
		/// </summary>
		private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

		private readonly DecodingServer2 _decodingServer;

		/// <summary>
		/// Created with initiallyOwned set to false, so this handle keeps the named mutex in
		/// existence without owning it. Stays null until the waiting loop succeeds.
		/// </summary>
		private Mutex _clientMutex;

		// The client mark other processes see where named mutexes stay in one process (Mono).
		private NamedFileLock _clientLock;

		public DecodingServerHost(IPlatformServicesProvider platformServicesProvider, ChannelDescriptor videoRenderParams, IDecoderFactory decodersFactory, IChannelsConfigReader channelsConfigReader)
		{
			if (platformServicesProvider == null)
			{
				throw new ArgumentNullException("platformServicesProvider");
			}
			if (videoRenderParams == null)
			{
				throw new ArgumentNullException("videoRenderParams");
			}
			if (decodersFactory == null)
			{
				throw new ArgumentNullException("decodersFactory");
			}
			if (channelsConfigReader == null)
			{
				throw new ArgumentNullException("channelsConfigReader");
			}
			_platformServicesProvider = platformServicesProvider;
			_decodingServer = new DecodingServer2(videoRenderParams, decodersFactory, channelsConfigReader);
			// Exceptions inside the waiting loop are caught and logged there, so nothing observes
			// this task.
			Task.Run(new Func<Task>(RunClientMutexWaiting));
			// A background thread does not keep the process alive at exit. Because it uses
			// Thread.Sleep, it notices cancellation only after its current 5-second sleep ends.
			new Thread(WatchForPresenceDecodingServerLoop)
			{
				IsBackground = true,
				Name = "WatchForPresenceDecodingServerLoop",
				Priority = ThreadPriority.BelowNormal
			}.Start();
		}

		private void WatchForPresenceDecodingServerLoop()
		{
			try
			{
				while (!_cancellation.Token.IsCancellationRequested)
				{
					// A server counts as present if either mutex name is found.
					bool flag = AppMutexChecker.IsAppRunning("DecodingServerAppMutex")
						|| AppMutexChecker.IsAppRunning("Global\\DecodingServerEmbeddedMutex");
					if (!flag)
					{
						// No record of an earlier launch is kept. Each pass decides only from the
						// mutex check, so a launch repeats every 5 seconds while neither mutex is
						// visible.
						StartDecodingServer();
					}
					Thread.Sleep(5000);
				}
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				ErrorReporter.LogError(ex, "Error in tracking the presence of a decoding server.");
			}
		}

		private void StartDecodingServer()
		{
			// The path is built from the application base directory. The argument string is passed
			// exactly as written, leading space included.
			ProcessStartInfo value = new ProcessStartInfo(Path.Combine(AppPaths.GetBaseDirectory(), DecodingServerFiles.ExecutableName), " -c")
			{
				WindowStyle = ProcessWindowStyle.Hidden,
				CreateNoWindow = true,
				UseShellExecute = true
			};
			_platformServicesProvider.GetProcessLauncher().Start(value);
		}

		private async Task WaitForClientMutexAsync()
		{
			try
			{
				while (!_cancellation.Token.IsCancellationRequested)
				{
					// If creation fails, the error is logged and the loop waits 5 seconds before
					// trying again. Cancelling during the delay throws OperationCanceledException,
					// which ends the loop quietly.
					if (TryOpenClientMutex(out Mutex mutex))
					{
						_clientMutex = mutex;
						// The file lock uses the same name as the mutex and is taken only right
						// after the mutex is obtained.
						_clientLock = NamedFileLock.IsNeeded ? NamedFileLock.Hold("DecodingClientAppMutex", false) : null;
						break;
					}
					await Task.Delay(5000, _cancellation.Token).ConfigureAwait(false);
				}
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				ErrorReporter.LogError(ex, "Error while waiting for the opening of client mutex.");
			}
		}

		/// <summary>
		/// Creates the named mutex or opens an existing one, without taking ownership. Any
		/// exception, such as access being denied, is logged and turned into false so the caller
		/// retries.
		/// </summary>
		private static bool TryOpenClientMutex(out Mutex p)
		{
			p = null;
			try
			{
				p = new Mutex(false, "DecodingClientAppMutex");
				return true;
			}
			catch (Exception ex)
			{
				ErrorReporter.LogError(ex, "Error when opening Mutex is a client application that uses the decoding server.");
				return false;
			}
		}

		public void Dispose()
		{
			// The server is shut down before the loops are cancelled.
			_decodingServer.Dispose();
			_cancellation.Cancel();
			try
			{
				// Either field may still be null if the client mutex was never obtained.
				_clientMutex?.Dispose();
				_clientLock?.Dispose();
			}
			catch (Exception ex)
			{
				ErrorReporter.LogError(ex, "Error when closing the Mutex client application that uses the decoding server");
			}
		}

		/// <summary>
		/// Returns the same instance on every call. The host disposes it in Dispose.
		/// </summary>
		public IDecodingServer GetDecodingServer()
		{
			return _decodingServer;
		}

		/// <summary>
		/// Handing Task.Run a Func&lt;Task&gt; makes the returned task track the whole async loop,
		/// not just its first synchronous part.
		/// </summary>
		private Task RunClientMutexWaiting()
		{
			return WaitForClientMutexAsync();
		}
	}
}
