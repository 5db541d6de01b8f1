/*
 * Validates a configuration by reporting its monitored servers and their enabled cameras through
 * an injected IMonitoringInfoSender. ValidateConfigAsync calls SendMonitoringInfoAsync, which
 * picks the target URLs, builds the server and camera structure, logs a summary and hands off to
 * SendToServersAsync. That method tries the local URL first and falls back to the external one.
 * The notification settings hold the shared set of blocked URLs, so a local URL blocked by one
 * call is skipped by later calls. Send failures are logged and swallowed further down, so
 * validation returns false only when something else throws, such as building the structure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Monitoring;
using Gardalor.Network;
using Gardalor.Util;

namespace AnalystConfiguration
{
	
	internal class MonitoringReporter : IConfigValidator
	{

		
		private readonly IMonitoringInfoSender sender;

		
		private readonly AppEnvironment.INotificationSettings notificationSettings;

		
		private readonly AccessRules.Logger logger = StorageLoggers.MainLogger();

		
		public MonitoringReporter(AppEnvironment.INotificationSettings notificationSettings, IMonitoringInfoSender sender)
		{
			this.notificationSettings = notificationSettings;
			this.sender = sender;
		}

		
		public async Task<bool> ValidateConfigAsync(CommonConfig config)
		{
			try
			{
				await SendMonitoringInfoAsync(config);
				return true;
			}
			catch (Exception ex)
			{
				logger.Error(ex, "Unforeseen error when sending data to monitoring.");
				return false;
			}
		}

		
		private async Task SendMonitoringInfoAsync(CommonConfig config)
		{
			MonitoringInfo monitoringInfo = config.MonitoringInfo;
			if (string.IsNullOrEmpty(monitoringInfo.MonitoringUrl))
			{
				return;
			}
			// When monitoring is disabled, an empty server list is still sent, so the remote side
			// receives a structure with no servers.
			List<Guid> enabledServerIds = (monitoringInfo.MonitoringIsEnabled ? monitoringInfo.ServerForMonitoring : new List<Guid>());
			string networkUrl = BuildNetworkUrl(monitoringInfo.MonitoringUrl);
			// Without a proxy, the address derived from MonitoringUrl is used. With a proxy, the
			// proxy's own URLs are used, and MonitoringUrl only decides whether anything is sent
			// at all.
			ServerUrls serverUrls = ((!monitoringInfo.ProxySettings.IsProxyServerEnabled) ? new ServerUrls(networkUrl) : monitoringInfo.ProxySettings.ProxyServerUrls);
			ServerUrls serverUrls2 = serverUrls;
			MonitoringStructureInfo data = BuildStructureInfo(enabledServerIds, config);
			LogMonitoringInfo(config);
			try
			{
				await SendToServersAsync(serverUrls2, data, monitoringInfo);
			}
			catch (Exception innerException)
			{
				logger.Error(innerException, $"Failed to send data to the monitoring cloud, perhaps incorrectly specified Address: {serverUrls2}");
			}
		}

		
		private static string BuildNetworkUrl(string url)
		{
			// Any scheme other than "https", compared case-insensitively, is treated as HTTP, and
			// 8889 is passed as the fallback port.
			NetworkProtocol networkProtocolFromUrl = string.Equals(UrlHelper.GetNetworkProtocolFromUrl(url), "https", StringComparison.OrdinalIgnoreCase) ? NetworkProtocol.Https : NetworkProtocol.Http;
			string hostFromUrl = UrlHelper.GetHostFromUrl(url);
			int portFromUrl = UrlHelper.GetPortFromUrl(url, 8889);
			return AppEnvironment.PortAddressFormatter.FormatAddress(hostFromUrl, portFromUrl, networkProtocolFromUrl);
		}

		
		private static MonitoringStructureInfo BuildStructureInfo(List<Guid> serverIds, CommonConfig config)
		{
			List<MonitoringServerInfo> list = new List<MonitoringServerInfo>();
			Dictionary<Guid, List<Guid>> dictionary = GroupCamerasByServer(serverIds, config);
			IEnumerable<SecServer> enumerable = serverIds.Select(config.GetServer).Where((SecServer server) => server != null);
			foreach (SecServer item in enumerable)
			{
				// This lookup relies on each resolved server's Id being one of serverIds, all of
				// which GroupCamerasByServer seeds as keys.
				List<MonitoringCameraInfo> cameraInfos = BuildCameraInfos(dictionary[item.Id], config);
				MonitoringServerInfo monitoringServerInfo = new MonitoringServerInfo(item.Name, item.GetServerUrl(), item.Id, cameraInfos);
				list.Add(monitoringServerInfo);
			}
			return new MonitoringStructureInfo(config.Id, list);
		}

		
		private static Dictionary<Guid, List<Guid>> GroupCamerasByServer(List<Guid> serverIds, CommonConfig config)
		{
			Dictionary<Guid, List<Guid>> dictionary = new Dictionary<Guid, List<Guid>>();
			foreach (Guid item in serverIds)
			{
				dictionary[item] = new List<Guid>();
			}
			ChannelsBindingsDictionary channelsBindings = config.ChannelsBindings;
			foreach (KeyValuePair<Guid, ChannelBindings> item2 in channelsBindings)
			{
				Guid key = item2.Key;
				Guid serverId = item2.Value.ServerId;
				// Channels bound to servers that are not being monitored are dropped. For example,
				// with only server A selected, a channel bound to server B is ignored.
				if (dictionary.ContainsKey(serverId))
				{
					dictionary[serverId].Add(key);
				}
			}
			return dictionary;
		}

		
		private static List<MonitoringCameraInfo> BuildCameraInfos(IEnumerable<Guid> cameraIds, CommonConfig config)
		{
			// Disabled channels are excluded. A server with three bound cameras, one of them
			// disabled, reports two.
			return (from channel in cameraIds.Select((Guid cameraId) => config.ChannelsConfig.GetChannel(cameraId)).Where((SecChannel channel) => !channel.IsDisabled)
				select new MonitoringCameraInfo(channel.Name, channel.Ip, channel.Id)).ToList();
		}

		
		private void LogMonitoringInfo(CommonConfig config)
		{
			MonitoringInfo monitoringInfo = config.MonitoringInfo;
			string text = $"Save servers monitoring info: isEnabled = {monitoringInfo.MonitoringIsEnabled}," + " url = " + monitoringInfo.MonitoringUrl;
			if (monitoringInfo.MonitoringIsEnabled)
			{
				foreach (Guid item in monitoringInfo.ServerForMonitoring)
				{
					SecServer server = config.GetServer(item);
					// Ids that no longer resolve to a server are logged as "null" rather than
					// skipped.
					string text2 = ((server == null) ? "null" : server.GetServerUrl());
					text = text + ", server: " + text2;
				}
			}
			else
			{
				text += ", servers: EMPTY";
			}
			logger.Info(text);
		}

		
		private async Task SendToServersAsync(ServerUrls serverUrls, MonitoringStructureInfo structureInfo, MonitoringInfo monitoringInfo)
		{
			string localUrl = serverUrls.LocalUrl;
			string externalUrl = serverUrls.ExternalUrl;
			// Becomes true only after a successful send to the local URL, which suppresses the
			// external attempt.
			bool flag = false;
			try
			{
				// A blocked local URL is skipped without an error, which leaves the flag false so
				// the external URL is tried.
				if (!notificationSettings.IsUrlBlocked(localUrl))
				{
					await sender.SendMonitoringInfoAsync(structureInfo, monitoringInfo, localUrl);
					flag = true;
				}
			}
			catch (WebException)
			{
				// With no external fallback, the WebException propagates, and
				// SendMonitoringInfoAsync logs it.
				if (string.IsNullOrEmpty(externalUrl))
				{
					throw;
				}
				// Only in proxy mode is the failing local URL blocked, so later validations go
				// straight to the external URL.
				if (monitoringInfo.ProxySettings.IsProxyServerEnabled)
				{
					notificationSettings.BlockUrl(localUrl);
				}
			}
			// Reached after a skipped local URL or a local WebException; other exception types
			// never get here.
			if (!flag && !string.IsNullOrEmpty(externalUrl))
			{
				await sender.SendMonitoringInfoAsync(structureInfo, monitoringInfo, externalUrl);
			}
		}
	}
}
