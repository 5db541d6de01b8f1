/*
 * One configuration session. Its setters push per-server changes keyed by Guid: license, status
 * ports, name, platform, label, raw data and removal. Its getters read back the common
 * configuration and its views, and they are the same-named subset of the IConfigDataProvider read
 * methods. IStorageConnector hands out instances of this type.
 */
using System;

using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.ClientServer;
using Gardalor.ClientServer.Videowall;
using Gardalor.ClientServer.RemoteClientControl;

namespace AnalystConfiguration
{
    using ConfigStorage.Common;

    public interface IServerConfigClient
    {
        void ApplyLicenseParams(LicParams licenseInfo, Guid serverId);

        void RemoveServer(Guid serverId);

        void UpdateServerStatus(Guid id, AppEnvironment.IServerPorts ports);

        void SetServerName(Guid serverId, string name);

        void SetServerPlatform(Guid serverId, PlatformInformation platformInfo);

        /// <summary>
        /// Here and in SetServerLabel the server id is the last argument, unlike in the other
        /// setters.
        /// </summary>
        void UpdateServerData(byte[] data, Guid serverId);

        CommonConfig GetCommonConfig();

        StorageStatus GetStorageStatus();

        byte[] GetServerSnapshot(Guid serverId);

        CommonConfigInfo GetCommonConfigInfo();

        VideowallConfig GetVideowallConfig();

        ServerAttachmentStatus GetServerAttachmentStatus(Guid serverId);

        DateTimeLabel GetDateTimeLabel();

        void SetServerLabel(string label, Guid serverId);

        byte[] GetConfigBytes();

        SystemRemoteClientsInfo GetRemoteClientsInfo();
    }
}
