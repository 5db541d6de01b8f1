/*
 * Receives configuration changes: whole common or video wall configurations, per-user updates and
 * auth hash changes, and per-server edits keyed by Guid. The per-server edits cover data,
 * platform, network, address, name, status ports, license, reset and removal, and one method
 * clears all servers. The seven setters of IServerConfigClient appear here with the same names and
 * argument order.
 */
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.ClientServer.Videowall;

namespace AnalystConfiguration
{
    internal interface IServerConfigObserver
    {
        void UpdateCommonConfig(CommonConfig config);

        void ClearAllServers();

        void ResetServer(System.Guid serverId);

        void SetServerLabel(string label, System.Guid serverId);

        void UpdateVideowallConfig(VideowallConfig videowallConfig);

        void UpdateServerData(byte[] data, System.Guid serverId);

        void SetServerPlatform(System.Guid serverId, PlatformInformation platformInfo);

        void UpdateUserConfig(CommonConfig config, User user);

        void SetServerNetwork(System.Guid serverId, ServerNetworkInfo serverNetworkInfo);

        void SetAuthInfo(AuthInfo loginInfo, string newUserHash);

        void UpdateServerStatus(System.Guid id, AppEnvironment.IServerPorts ports);

        void RemoveServer(System.Guid serverId);

        void SetServerName(System.Guid serverId, string name);

        void SetServerAddress(System.Guid serverId, string address);

        void ApplyLicenseParams(LicParams licenseInfo, System.Guid serverId);
    }
}
