/*
 * Streams a client's camera events over a WebSocket session and keeps that stream in line with the
 * user's access rights. ConfigureSubscription must run first: it stores the command context,
 * builds a per-user config provider and config, and starts a background loop. That loop pulls
 * event items from the event source, turns them into responses through the dispatcher and sends
 * them through the context. Subscribe checks camera rights and the event source's approval before
 * it stores the requested event format, which the loop then uses. A server config change reloads
 * the user config and sends responses to subscribers of cameras that vanished. Dispose stops the
 * loop and disposes the event source.
 */
#pragma warning disable IDE1006
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.ClientServer;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Config;
using Gardalor.Network;
using Gardalor.Network.WebSockets.Dto;
using Gardalor.Util.TaskUtility;
using Gardalor.ConfigProviding;


using ConfigProvider = ServerCore.ConfigProvider;
namespace RequestProcessors
{
	class EventSenderCommandProcessor : IEventSubscriptionClient, Logging.IAnalyticsLifecycle, System.IDisposable
	{
		readonly ServerCore.ClientResponder _responder;
		readonly IAuthorizedEventSource _eventSource;
		readonly Gardalor.Config.ICommonConfigController _configController;
		readonly Gardalor.ConfigProviding.ISingleServerConfigReader _serverConfigReader;
		readonly IEventDispatcher _eventDispatcher;
		/// <summary>
		/// These four fields stay unset until ConfigureSubscription runs, and every other public
		/// method reads them through _context or _config.
		/// </summary>
		ServerCore.CommandContext _context;
		Gardalor.ConfigProviding.ISingleUserConfigProvider _userConfigProvider;
		Gardalor.Config.CommonConfig _config;
		/// <summary>
		/// Holds the format from the last successful subscribe and is shared by every event the
		/// loop sends; until then it keeps the enum's default value.
		/// </summary>
		Gardalor.Network.WebSockets.Dto.EventFormat _eventFormat;



		bool _started = false;
		bool _disposed = false;
		readonly Logging.Logger _logger = ServerCore.LoggerFactory.GetLogger("CommandProcessors");
		/// <summary>
		/// Its token is the loop's only stop signal and is cancelled once in Dispose.
		/// </summary>
		readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

		public EventSenderCommandProcessor(ServerCore.ClientResponder c, IAuthorizedEventSource d, ICommonConfigController f, ISingleServerConfigReader p, IEventDispatcher r)
		{
			_eventSource = d;
			_configController = f;
			_responder = c;
			_serverConfigReader = p;
			_eventDispatcher = r;
			// Unhooked in Dispose, so a disposed instance no longer reacts to server config
			// changes.
			_configController.ConfigOnServerChanged += OnConfigOnServerChanged;
		}

		public void Dispose()
		{
			if (_disposed)
			{
				return;
			}
			// Cancel comes before disposing the token source, so the running loop sees the
			// cancellation request.
			_started = false;
			_disposed = true;
			_configController.ConfigOnServerChanged -= OnConfigOnServerChanged;
			_cancellation.Cancel();
			_cancellation.Dispose();
			((System.IDisposable)_eventSource).Dispose();
		}

		public void ConfigureSubscription(ServerCore.CommandContext c)
		{
			if (_disposed)
			{
				throw new System.ObjectDisposedException("EventSenderCommandProcessorService");
			}

			// Allows one call per instance, so only one events loop is ever launched.
			if (_started)
			{
				throw new System.InvalidOperationException("Service is already started");
			}
			_started = true;
			_context = c;
			_userConfigProvider = CreateUserConfigProvider(c.GetAuthInfo());
			_config = _userConfigProvider.GetSingleUserConfig(Gardalor.ClientServer.ClientsConfigPriority.Event);
			// The loop runs detached from this call; the launcher receives the error text to use
			// if the loop fails.
			Gardalor.Util.TaskUtility.TaskLauncher.LaunchTask(RunEventsLoop, "Error during sending events in EventSenderCommandProcessorService.");
		}



		public async Task SubscribeEventsAsync(SubscribeEventsCommand c)
		{
			if (_disposed)
			{
				throw new System.ObjectDisposedException("EventSenderCommandProcessorService");
			}


			System.Guid p;
			bool r;

			p = c.SubscribeEventsParams.CameraId;
			// The camera rights check runs first, so the event source is asked only for cameras
			// the user may see.
			if (!HasCameraAccess(p))
			{
				await SendCameraResponseAsync(c.RequestId);
			}
			else if (_eventSource.CanViewArchive(c.RequestId, p, _context.GetAuthInfo(), r = c.SubscribeEventsParams.EventFormat == Gardalor.Network.WebSockets.Dto.EventFormat.Dto))
			{
				// Stored only when the event source approves, so a refused or failed subscribe
				// leaves the current format in place.
				_eventFormat = c.SubscribeEventsParams.EventFormat;

				await _context.SendAsync(((_responder.CreateSuccessResponse((Gardalor.ClientServer.WebSockets.BaseClientCommand)c))));
			}
			else
			{
				await _context.SendAsync((_responder.CreateErrorResponse("Error while subscribing on events. Possible reasons: subscriber already exists, or RT channel is not initialized yet", c)));
			}
		}

		public async Task UnsubscribeEventsAsync(UnsubscribeEventsCommand c)
		{
			if (_disposed)
			{
				throw new System.ObjectDisposedException("EventSenderCommandProcessorService");
			}

			// Before ConfigureSubscription, nothing is sent in reply.
			if (_started)
			{
				await _context.SendAsync((_eventSource.IsAuthorized(c.UnsubscribeEventsParams.RequestId) ? _responder.CreateSuccessResponse((Gardalor.ClientServer.WebSockets.BaseClientCommand)c) : _responder.CreateErrorResponse("Events subscriber not found.", c)));
			}
		}


		async Task ProcessEventsAsync(CancellationToken c)
		{
			ChannelEventItem d;
			ServerCore.CommandResponse f;
			// Ends only on cancellation; null items and items the dispatcher rejects are skipped
			// without sending.
			while (!c.IsCancellationRequested)
			{
				d = await _eventSource.GetSessionAsync(c);
				if (d != null && !c.IsCancellationRequested)
				{
					if (_eventDispatcher.TryDispatchEvent(d.ChannelId, CommandType.Event, d.Event, _eventFormat, out f))
					{
						await _context.SendAsync(f);
					}
				}
			}
		}


		#region Help methods
		bool HasCameraAccess(System.Guid c)
		{
			bool flag;
			try
			{
				// Superusers skip the per-camera grant check entirely.
				flag = _config.CheckSuperUser(_context.GetAuthInfo());
				if (!flag)
				{
					User user = _config.GetAuthorizedUser(_context.GetAuthInfo());
					flag = _config.IsGrantedRtForUser(user, c);
				}
			}
			catch (System.Exception e)
			{
				_logger.Error(e, "Error occurred while determinate access to camera");
				// Rethrown after logging, so the exception reaches the subscribe caller.
				throw;
			}
			return flag;
		}

		ISingleUserConfigProvider CreateUserConfigProvider(Gardalor.AuthInfo c)
		{
			NetworkProtocol d = ServerCore.NetworkProtocolProvider.GetProtocol();
			// Only the first server in the single-server config supplies the URLs, chosen for the
			// current network protocol.
			return new ConfigProvider(_serverConfigReader.TryGetSingleServerConfig().Config.Servers.First().GetServerUrls(d), c);
		}

		async Task SendCameraResponseAsync(System.Guid c)
		{
			ServerCore.CommandResponse d;
			d = _responder.CreateNoAccessResponse(c, CommandType.Event);
			await _context.SendAsync(d);
		}

		async Task SendNotFoundResponseAsync(System.Guid c)
		{
			ServerCore.CommandResponse d;
			d = _responder.CreateErrorResponse(c, CommandType.Event, "Events subscriber not found.");
			await _context.SendAsync(d);
		}

		void OnConfigOnServerChanged()
		{
			Gardalor.Util.TaskUtility.TaskLauncher.LaunchTask(ReloadConfigAsync, "Exception during task execution");
		}

		async Task ReloadConfigAsync()
		{
			// The new config is loaded off the caller's thread; _config still holds the old one
			// here so the two can be compared.
			CommonConfig d = await Gardalor.Util.TaskUtility.TaskLauncher.RunLongRunningTaskAsync(LoadUserConfig);

			IEnumerable<System.Guid> c = GetMissingCameras(_config, d);
			await SendEventsForCamerasAsync(c);
			// Replaced only after the notices are sent.
			_config = d;
		}

		IEnumerable<System.Guid> GetMissingCameras(CommonConfig c, CommonConfig d)
		{
			// Lazy: for old channels {A, B} and a new config with only A, iterating the result
			// yields B.
			IEnumerable<System.Guid> channalsBefore = c.ChannelsConfig.SecChannels.Select(channel => channel.Id);

			return channalsBefore.Where(cameraId => !d.ChannelsConfig.HasSecChannel(cameraId));
		}

		// освобождаем ресурсы на отписку в библиотеке события v2
		async Task SendEventsForCamerasAsync(IEnumerable<System.Guid> c)
		{
			// A snapshot, so every missing camera is matched against the same list of
			// subscriptions.
			List<EventSubscription> currentSubscribersList = _eventSource.GetAuthorizedChannels().ToList();

			// сначала отправляем команду о закрытии сокетов для v2-подписчиков
			List<EventSubscription> cameraNoAccessV2Subscribers = new List<EventSubscription>();
			foreach (System.Guid cameraId in c)
			{
				IEnumerable<EventSubscription> v2Subscribers =
					currentSubscribersList.Where((EventSubscription si) => si.ChannelId == cameraId);
				cameraNoAccessV2Subscribers.AddRange(v2Subscribers);
			}

			foreach (EventSubscription s in cameraNoAccessV2Subscribers)
			{
				// A subscription the source still authorizes gets a no-access response; any other
				// gets a not-found error. Both use the subscription's query id.
				if (_eventSource.IsAuthorized(s.QueryId))
				{
					await SendCameraResponseAsync(s.QueryId);
				}
				else
				{
					await SendNotFoundResponseAsync(s.QueryId);
				}
			}
		}

		/// <summary>
		/// Binds the shared cancellation token so the launcher can start the loop without
		/// arguments.
		/// </summary>
		Task RunEventsLoop()
		{
			return ProcessEventsAsync(_cancellation.Token);
		}

		CommonConfig LoadUserConfig()
		{
			return _userConfigProvider.GetSingleUserConfig(ClientsConfigPriority.Event);
		}
		#endregion

	}

}
