/*
 * Read side of the configuration: the current common configuration and views built on it. These
 * are server connections, storage status, per-server snapshots and attachment status, the video
 * wall layout, a time label, remote clients and the raw config bytes. It also filters a list of
 * server ids and returns a configuration for a given login.
 */
using System;
using System.Collections.Generic;

using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.ClientServer;
using Gardalor.ClientServer.Videowall;
using Gardalor.ClientServer.RemoteClientControl;

namespace AnalystConfiguration
{
    using ConfigStorage.Common;

    internal interface IConfigDataProvider
    {
        CommonConfig GetCommonConfig();
        TimedServersConnectionsInfo GetServersConnections();

        StorageStatus GetStorageStatus();

        byte[] GetServerSnapshot(Guid serverId);

        List<Guid> FilterServerIds(List<Guid> serversToUpdateIds);

        CommonConfigInfo GetCommonConfigInfo();

        VideowallConfig GetVideowallConfig();

        ServerAttachmentStatus GetServerAttachmentStatus(Guid serverId);

        DateTimeLabel GetDateTimeLabel();

        SystemRemoteClientsInfo GetRemoteClientsInfo();

        byte[] GetConfigBytes();

        CommonConfig GetConfigForAuth(AuthInfo loginInfo);
    }
}
