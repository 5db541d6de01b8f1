/*
 * Decides whether a video request for this channel should be served by another server instead of
 * the local one. TryRedirectChannel reads gateway and common config to find the channel's assigned
 * and reserve servers. CheckAvailability then probes their local and external URLs through
 * UrlPingClient. URLs found in the ServerUrlMonitor cache are treated as unreachable and are not
 * probed again. A failed probe adds its URL to that monitor and subscribes OnUrlAvailable, which
 * later cancels any probe still running through the shared _cts and rewinds the request input
 * stream.
 */
using System.Net;
using System.Threading;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Imaging;
using ServerConnection;


namespace CameraStreamsStatistics
{
	internal abstract class LoadBalancingHandler : VideoRequestProcessorBase
	{
		private readonly CameraSource _cameraSource;
		private readonly ICommonConfigReader _commonConfigReader;
		private readonly ISingleServerConfigReader _serverConfigReader;
		private readonly ServerUrlMonitor _serverUrlMonitor;
		/// <summary>
		/// Created anew for each TryRedirectChannel call and disposed when it returns;
		/// OnUrlAvailable may call Cancel afterwards, which is why that call catches
		/// ObjectDisposedException.
		/// </summary>
		private CancellationTokenSource _cts;

		public LoadBalancingHandler(
			RequestContext requestContext,
			IAuthorizator authorizator,
			IChannelsConfigReader channelsConfigReader,
			CameraSource cameraSource,
			ICommonConfigReader commonConfigReader,
			ISingleServerConfigReader serverConfigReader,
			ServerUrlMonitor serverUrlMonitor) : base(requestContext, authorizator, channelsConfigReader, cameraSource)
		{
			_cameraSource = cameraSource;
			_commonConfigReader = commonConfigReader;
			_serverConfigReader = serverConfigReader;
			_serverUrlMonitor = serverUrlMonitor;
		}
		

		/// <summary>
		/// Returns true only when the channel belongs to another server and either that server or,
		/// failing it, the reserve server answers a probe; every other outcome keeps the request
		/// local.
		/// </summary>
		protected bool TryRedirectChannel()
		{
			var gatewaySettings = _serverConfigReader.TryGetServerSettings().GatewaySettings;
			
			// Only an explicit true skips load balancing; a null flag counts as enabled.
			if (gatewaySettings.IsLoadBalancingDisabled == true)
			{
				// если фича выключена - считаем, что всё в порядке
				return false;
			}

			var localServerId = _serverConfigReader.TryGetServerId();
			var commonConfig = _commonConfigReader.GetCommonConfig();
			
			var serverForChannel = commonConfig.GetServerByChannel(GetChannelId());
			
			if (serverForChannel.Id == localServerId)
			{
				// канал обрабатывается на нашем сервере - всё ок
				return false;
			}

			_cts = new CancellationTokenSource();
			
			try
			{
				var cancellationToken = _cts.Token;
				
				// канал назначен другому серверу
				// проверим, доступен ли он
				var isAvailable = CheckAvailability(serverForChannel, cancellationToken);

				if (isAvailable)
					return true;

				// The reserve server is looked up only after the assigned server fails its probe.
				var reservingServer = commonConfig.GetReservingServerByChannel(GetChannelId());

				// резервный сервер для канала не задан
				if (reservingServer == null)
					return false;

				if (reservingServer.Id == localServerId)
				{
					// канал назначен локальному серверу
					return false;
				}

				// канал назначен резервному серверу
				// проверим, доступен ли он

				var isReserveAvailable = CheckAvailability(reservingServer, cancellationToken);

				if (isReserveAvailable)
					return true;

				// нет серверов, на которых можно обработать канал
				return false;
			}
			finally
			{
				_cts?.Dispose();
			}
		}

		/// <summary>
		/// The local URL is tried first and the external one only as a fallback. For example, with
		/// the local URL cached, only the external URL is probed; with nothing cached, a local
		/// WebException and an empty external URL, the method returns false without touching the
		/// monitor. Only WebException counts as unreachable, so other exceptions from the ping
		/// reach the caller.
		/// </summary>
		private bool CheckAvailability(SecServer server, CancellationToken cancellationToken)
		{
			var networkProtocol = NetworkProtocolProvider.GetProtocolFromAppConfig();
			var urls = server.GetServerUrls(networkProtocol);
			const int timeoutMs = 5000;

			var token = _cameraSource.AssignToken();
			var hasExternal = !string.IsNullOrEmpty(urls.ExternalUrl);

			// Cache membership is read as known unreachable, so cached URLs are skipped rather
			// than probed.
			var hasLocalCache = _serverUrlMonitor.IsInCaches(urls.LocalUrl);
			var hasExternalCache = _serverUrlMonitor.IsInCaches(urls.ExternalUrl);

			// если оба урла (ссылки) анавилябл, не надо пробовать подключаться
			if (hasLocalCache && hasExternalCache)
				return false;
			

			if (hasLocalCache)
			{
				if (!TryConnect(token, urls.ExternalUrl, timeoutMs, cancellationToken))
					return false;
			}
			else
			{
				try
				{
					UrlPingClient.CheckConnection(GetLogWriter(), token, urls.LocalUrl, timeoutMs,
						cancellationToken);
				}
				catch (WebException)
				{
					if (!hasExternal)
						return false;
					
					// The local URL is handed to the monitor only when an external fallback
					// exists.
					_serverUrlMonitor.AddCacheChangedHandler(OnUrlAvailable);
					_serverUrlMonitor.AddUrl(urls.LocalUrl);
					
					if (hasExternalCache)
						return false;

					if (!TryConnect(token, urls.ExternalUrl, timeoutMs, cancellationToken))
						return false;
				}
			}

			return true;
		}

		private bool TryConnect(HttpClientContext token, string url, int timeoutMs, CancellationToken cancellationToken)
		{
			if (string.IsNullOrEmpty(url))
				return false;

			try
			{
				UrlPingClient.CheckConnection(GetLogWriter(), token, url, 
					timeoutMs, cancellationToken);
			}
			catch (WebException)
			{
				_serverUrlMonitor.AddCacheChangedHandler(OnUrlAvailable);
				_serverUrlMonitor.AddUrl(url);
				return false;
			}

			
			return true;
		}

		/// <summary>
		/// Called by the monitor with a URL whose cache state changed. It re-reads config, so the
		/// URL matters only if it still belongs to the channel's current assigned or reserve
		/// server; unrelated URLs leave the subscription in place.
		/// </summary>
		private void OnUrlAvailable(string url)
		{
			var commonConfig = _commonConfigReader.GetCommonConfig();
			var serverForChannel = commonConfig.GetServerByChannel(GetChannelId());
			var networkProtocol = NetworkProtocolProvider.GetProtocolFromAppConfig();
			var urls = serverForChannel.GetServerUrls(networkProtocol);
			var someUrlIsAvailable = urls.LocalUrl == url || urls.ExternalUrl == url;

			var reservingServer = commonConfig.GetReservingServerByChannel(GetChannelId());

			if (reservingServer != null)
			{
				var reserveUrls = reservingServer.GetServerUrls(networkProtocol);
				someUrlIsAvailable = someUrlIsAvailable || reserveUrls.LocalUrl == url ||
				                     reserveUrls.ExternalUrl == url;
			}
			
			if (!someUrlIsAvailable)
				return;

			_serverUrlMonitor.RemoveCacheChangedHandler(OnUrlAvailable);
			try
			{
				_cts?.Cancel();
			}
			catch (System.ObjectDisposedException)
			{
				// The check has already finished; there is nothing left to cancel.
			}
			RewindInputStream();
		}
	}
}
