using AppServices;

namespace m7PtxAxH3O98Jrwsbct
{
	/// <summary>
	/// Base services of an agent: the monitoring options read from the agent's settings.
	/// </summary>
	public class CoreModule : HostModule
	{
		public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
		{
			services.AddSingleton<IMonitoringOptions, MonitoringOptions>();
		}
	}

	/// <summary>
	/// This machine's resource figures (CPU, memory, network adapters).
	/// </summary>
	public class SystemInfoModule : HostModule
	{
		public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
		{
			services.AddSingleton<ISystemInfoSource, SystemInfoSource>();
		}
	}

	/// <summary>
	/// The registry of addresses found unreachable while reporting.
	/// </summary>
	public class ReportsModule : HostModule
	{
		public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
		{
			services.AddSingleton<IReportRegistry, ReportRegistry>();
		}
	}
}
