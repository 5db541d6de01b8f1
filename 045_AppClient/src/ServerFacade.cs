/*
 * Implements IServerHost by forwarding every call unchanged to ConfigLockHelper. The calls report
 * running state, server id and info, state, license, storage and network information, and read or
 * write settings. The class keeps no state and adds no checks of its own.
 */
namespace App.Client
{
    using System;
    using Gardalor.Config;
    using AppServices;
    using Abstractions;
    using Gardalor;

    internal class ServerFacade : ExternalServices, IServerHost
    {
        public bool IsRunning()
        {
            return ConfigLockHelper.IsRunning();
        }

        public Guid GetServerId()
        {
            return ConfigLockHelper.GetServerId();
        }

        public ServerInfo2 GetServerInfo()
        {
            return ConfigLockHelper.GetServerInfo();
        }

        public ServerStates GetServerState()
        {
            return ConfigLockHelper.GetServerState();
        }

        public LicParams GetLicense()
        {
            return ConfigLockHelper.GetLicense();
        }

        public DatabaseInfo GetStorageInfo()
        {
            return ConfigLockHelper.GetStorageInfo();
        }

        /// <summary>
        /// Settings go straight through to ConfigLockHelper and GetSettings reads them back from
        /// there, so no copy is cached here.
        /// </summary>
        public void SetSettings(ServerSettings settings)
        {
            ConfigLockHelper.SetSettings(settings);
        }

        public ServerSettings GetSettings()
        {
            return ConfigLockHelper.GetSettings();
        }

        public NetworkInfo GetNetworkInfo()
        {
            return ConfigLockHelper.GetNetworkInfo();
        }
    }
}
