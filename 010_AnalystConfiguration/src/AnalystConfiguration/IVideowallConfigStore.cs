/*
 * Store for the common and video wall configurations, with save and read for each, per-server
 * snapshots, and raw server data saved under a username. GetCommonConfigCopy and GetConfig are
 * separate getters, and the implementation decides whether either returns a shared instance.
 */
using System;
using System.IO.Compression;
using System.Collections.Concurrent;

using Gardalor;
using Gardalor.Config;
using Gardalor.Common;
using Gardalor.Monitoring;
using Gardalor.ConfigProviding;
using Gardalor.ClientServer;
using Gardalor.ClientServer.Videowall;

namespace AnalystConfiguration
{
    using AccessRules;

    internal interface IVideowallConfigStore : IAccessRule
    {
        void SaveCommonConfig(CommonConfig config);

        CommonConfig GetConfig();

        CommonConfig GetCommonConfigCopy();

        void SaveServerData(string username, byte[] data);

        void SaveVideowallConfig(VideowallConfig videowallConfig);

        VideowallConfig GetVideowallConfig();

        byte[] GetServerSnapshot(Guid serverId);
    }
}
