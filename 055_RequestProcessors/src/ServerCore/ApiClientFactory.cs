using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;

namespace ServerCore
{
    /// <summary>The clients of the services beside the server: its gateway's address, its licence parameters.</summary>
    public partial class ApiClientFactory
    {
        /// <summary>The running server's archive, as the event searches reach it.</summary>
        public ArchiveEventFinder ArchiveMedia { get; } = new ArchiveEventFinder(ServerCoreAccessor.GetArchiveService);
        public Guid ArchiveId { get; set; }

        public GatewayAddressProvider GetHttpGatewayAddressProvider() => new GatewayAddressProvider();

        /// <summary>The base URL on a host of this server's gateway, which keeps its channels' streams statistics.</summary>
        public ServerAddressResolver GetAddressResolver() => new ServerAddressResolver();

        /// <summary>The settings the running server holds.</summary>
        public ServerSettings GetSettings() => ServerCoreAccessor.GetServerSettings();

        /// <summary>Saves and applies new server settings (the host's server restarts with them).</summary>
        public void SaveSettings(ServerSettings settings) => AppServices.ConfigLockHelper.SetSettings(settings);

        /// <summary>The running server's archive.</summary>
        public ArchiveManager GetArchiveManager() => ServerCoreAccessor.GetArchiveService();

        /// <summary>The licence parameters the server read from its key (null without one).</summary>
        public LicParams GetAPIViaProtectionParams()
        {
            var services = AppServices.ServiceHostFactory.GetInstance()?.GetServiceProvider();
            return services != null && services.IsRegistered(typeof(ILicenseParametersReader))
                ? services.GetService<ILicenseParametersReader>().LicenseParameters
                : null;
        }
    }

    public class ServerAddressResolver
    {
        public string GetServerBaseUrl(string host) => new GatewayAddressProvider().GetMobileAddress(host);
    }

    /// <summary>Where the server's gateway (the separate mobile/web video program) listens.</summary>
    public class GatewayAddressProvider
    {
        /// <summary>The gateway's address on the host the client reached (its port from the server settings), null when it has none.</summary>
        public string GetMobileAddress(string host)
        {
            var settings = ServerCoreAccessor.GetServerSettings()?.GatewaySettings;
            return settings == null || settings.Port <= 0 ? null : "http://" + host + ":" + settings.Port;
        }
    }
}
