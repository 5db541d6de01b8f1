namespace ServerCore
{
    /// <summary>The platform services the settings processors reach (clock, network adapters, drives).</summary>
    public partial class RequestContext
    {
        public TimeService GetTimeService() => new TimeService();
        public NetworkAdapterService GetNetworkAdapterService() => new NetworkAdapterService();
        public DriveService GetDriveService() => new DriveService();
    }
}
