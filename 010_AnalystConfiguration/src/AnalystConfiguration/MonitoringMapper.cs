/*
 * Converts the monitoring section of the common configuration to and from its REST form.
 * GetMonitoringDescription copies a MonitoringInfo into a new DTO. ApplyRestMonitoring writes a
 * DTO back into the MonitoringInfo and proxy settings held by the given CommonConfig, and it
 * checks any referenced proxy server against that config's servers.
 */
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using ConfigStorage.Rest.Configure.Objects.System;
using System.Linq;

namespace AnalystConfiguration
{
    class MonitoringMapper
    {
        public RestMonitoringInfoDescription GetMonitoringDescription(MonitoringInfo info)
        {
            RestMonitoringProxySettings proxySettings = new RestMonitoringProxySettings()
            {
                ProxyServerEnabled = info.ProxySettings.IsProxyServerEnabled,
                ProxyServerId = info.ProxySettings.ProxyServerId
            };
            // The stored interval is in milliseconds and REST uses seconds, so it is divided by
            // 1000: 30000 ms becomes 30. ApplyRestMonitoring multiplies by 1000 on the way back.
            return new RestMonitoringInfoDescription() 
            { 
                MonitoringEnabled = info.MonitoringIsEnabled,
                Password = info.MonitoringPass,
                MonitoringUrl = info.MonitoringUrl,
                ServerIds = info.ServerForMonitoring,
                MonitoringPushIntervalSeconds = info.MonitoringPushIntervalMs / 1000,
                MonitoringNewServerEnabled = info.MonitoringNewServerEnabled,
                ProxySettings = proxySettings,
            };
        }

        public void ApplyRestMonitoring(CommonConfig commonConfig, RestMonitoringInfoDescription restMonitoringInfo)
        {
            MonitoringInfo monitoringInfo = commonConfig.MonitoringInfo;
            RestMonitoringProxySettings restProxySettings;
            MonitoringProxySettings proxySettings;

            // A proxy whose flag is true or omitted (anything but an explicit false) must name an
            // existing server. Because this check runs before any assignment, a bad id throws
            // while the monitoring settings are still unchanged.
            if (restMonitoringInfo.ProxySettings != null && restMonitoringInfo.ProxySettings.ProxyServerEnabled != false
                && commonConfig.GetServer(restMonitoringInfo.ProxySettings.ProxyServerId) == null)
                throw new RestParsingException($"Server with id {restMonitoringInfo.ProxySettings.ProxyServerId} not found in config");

            // Nullable flags are copied only when they are sent, so an omitted flag keeps its
            // current value.
            if (restMonitoringInfo.MonitoringEnabled != null)
                monitoringInfo.MonitoringIsEnabled = restMonitoringInfo.MonitoringEnabled.Value;
            if (restMonitoringInfo.MonitoringNewServerEnabled != null)
                monitoringInfo.MonitoringNewServerEnabled = restMonitoringInfo.MonitoringNewServerEnabled.Value;
            // Unlike the flags, the password, URL, interval and server list are always overwritten
            // with whatever the request carries, null included.
            monitoringInfo.MonitoringPass = restMonitoringInfo.Password;
            monitoringInfo.MonitoringUrl = restMonitoringInfo.MonitoringUrl;
            monitoringInfo.MonitoringPushIntervalMs = restMonitoringInfo.MonitoringPushIntervalSeconds * 1000;
            // When IncludeAllServers is true, ServerIds is ignored and the list becomes the id of
            // every server now in the config. False or null uses ServerIds as given.
            if (restMonitoringInfo.IncludeAllServers == true)
                monitoringInfo.ServerForMonitoring = commonConfig.Servers.Select(server => server.Id).ToList();
            else
                monitoringInfo.ServerForMonitoring = restMonitoringInfo.ServerIds;

            // If the request has no proxy settings, the stored proxy settings stay as they were.
            if (restMonitoringInfo.ProxySettings == null)
                return;
            restProxySettings = restMonitoringInfo.ProxySettings;
            proxySettings = monitoringInfo.ProxySettings;
            if (restProxySettings.ProxyServerEnabled != null)
                proxySettings.IsProxyServerEnabled = restProxySettings.ProxyServerEnabled.Value;
            // An explicit false turns the proxy off but leaves the stored server id untouched.
            // True or null goes on to replace the id.
            if (restProxySettings.ProxyServerEnabled == false)
                return;

            // The id is stored only after it is found among the config's servers.
            if (commonConfig.GetServer(restProxySettings.ProxyServerId) == null)
                throw new RestParsingException($"Server with id {restProxySettings.ProxyServerId} not found in config");
            proxySettings.ProxyServerId = restProxySettings.ProxyServerId;
        }
    }
}
