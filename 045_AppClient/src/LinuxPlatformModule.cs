namespace App.Client
{
    using AppServices;
    using ActiveDirectoryAuth;

    /// <summary>
    /// The server's Linux platform layer (022), bound to its contracts: timers, ports in the
    /// firewall, power and clock, CPU and performance, disks and drives, nginx, the database
    /// password, the dispatcher thread and the platform's features and version; the server's UpdateConfig
    /// hands its firewall, power manager and timers on to them.
    /// </summary>
    internal class LinuxPlatformModule : HostModule
    {
        public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
        {
            services.AddSingleton<m7PtxAxH3O98Jrwsbct.ITimerFactory, ActiveDirectoryAuth.TimerFactory>();
            services.AddSingleton<m7PtxAxH3O98Jrwsbct.IPortOpener, IptablesPortOpener>();
            services.AddSingleton<m7PtxAxH3O98Jrwsbct.IPowerController, PowerController>();
            services.AddSingleton<m7PtxAxH3O98Jrwsbct.ISystemClock, SystemClockSetter>();
            services.AddSingleton<m7PtxAxH3O98Jrwsbct.ICpuInfo, CpuInfoProvider>();
            services.AddSingleton<m7PtxAxH3O98Jrwsbct.IPlatformProvider, PlatformProvider>();
            services.AddSingleton<m7PtxAxH3O98Jrwsbct.PerformanceProviderFactoryBase, PerformanceProviderFactory>();
            services.AddSingleton<m7PtxAxH3O98Jrwsbct.IDiskInventory, DiskManager>();
            services.AddSingleton<m7PtxAxH3O98Jrwsbct.IDriveLocator, DriveLocator>();
            services.AddSingleton<m7PtxAxH3O98Jrwsbct.INginxConfigManager, NginxService>();
            services.AddSingleton<PluginContracts.IDbPasswordProvider, FirebirdPasswordProvider>();
            services.AddSingleton<m7PtxAxH3O98Jrwsbct.IDispatcherHostFactory, DispatcherHostFactory>();
            services.AddSingleton<m7PtxAxH3O98Jrwsbct.IPlatformInformationProvider, PlatformInformationProvider>();
            services.AddSingleton<m7PtxAxH3O98Jrwsbct.IVersionProvider, ProductVersionProvider>();
            // The server's platform services (firewall, power, timers) handed on to the contracts above.
            services.AddSingleton<UpdateConfig, LinuxUpdateConfig>();
        }
    }
}
