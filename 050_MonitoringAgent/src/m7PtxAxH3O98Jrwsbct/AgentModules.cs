using AppServices;

namespace m7PtxAxH3O98Jrwsbct
{
	/// <summary>
	/// Base services of an agent: the monitoring options read from the agent's settings.
	/// </summary>
	public class CoreModule : L4nNO4Boe8MBstod2C5
	{
		public override void RegisterServices(cOnbdTBlwhmpOD3QC0k services, hmxTE7Vzd6mMBPOFLPd context)
		{
			services.x065Mp1dD55<IMonitoringOptions, MonitoringOptions>();
		}
	}

	/// <summary>
	/// This machine's resource figures (CPU, memory, network adapters).
	/// </summary>
	public class SystemInfoModule : L4nNO4Boe8MBstod2C5
	{
		public override void RegisterServices(cOnbdTBlwhmpOD3QC0k services, hmxTE7Vzd6mMBPOFLPd context)
		{
			services.x065Mp1dD55<ISystemInfoSource, SystemInfoSource>();
		}
	}

	/// <summary>
	/// The registry of addresses found unreachable while reporting.
	/// </summary>
	public class ReportsModule : L4nNO4Boe8MBstod2C5
	{
		public override void RegisterServices(cOnbdTBlwhmpOD3QC0k services, hmxTE7Vzd6mMBPOFLPd context)
		{
			services.x065Mp1dD55<IReportRegistry, ReportRegistry>();
		}
	}
}
