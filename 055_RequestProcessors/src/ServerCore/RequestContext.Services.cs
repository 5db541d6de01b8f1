namespace ServerCore
{
    /// <summary>The platform services the settings processors reach (clock, network adapters, drives).</summary>
    public partial class RequestContext
    {
        public TimeService GetTimeService() => new TimeService();
        public NetworkAdapterService GetNetworkAdapterService() => new NetworkAdapterService();
        public DriveService GetDriveService() => new DriveService();
        public ServerPlatformInfo GetInfo() => new ServerPlatformInfo();
    }

    /// <summary>What the server knows of its platform and licence modules.</summary>
    public class ServerPlatformInfo
    {
        public ServerLicenseModules GetLicenseModules()
        {
            // The platform's information is the one the server registers (045 LinuxPlatformModule: 022's provider).
            var platform = AppServices.ServiceHostFactory.GetInstance().GetServiceProvider()
                .GetService<m7PtxAxH3O98Jrwsbct.IPlatformInformationProvider>().PlatformInformation;
            return new ServerLicenseModules { PlatformDisabledFeatures = platform.DisabledFeatures };
        }
    }

    public class ServerLicenseModules
    {
        /// <summary>The features the server's platform lacks.</summary>
        public Gardalor.PlatformDependent.PlatformInfo.PlatformDisabledFeatures PlatformDisabledFeatures { get; set; }
    }
}
