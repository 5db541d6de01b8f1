namespace m7PtxAxH3O98Jrwsbct
{
	public interface IMonitoringOptions
	{
		MonitoringSnapshot GetSnapshot();
	}

	/// <summary>
	/// The monitoring options as they stood when read.
	/// </summary>
	public class MonitoringSnapshot
	{
		public MonitoringSnapshot(bool isMonitoringDisabled)
		{
			IsMonitoringDisabled = isMonitoringDisabled;
		}

		public bool IsMonitoringDisabled { get; }
	}

	/// <summary>
	/// Reads the MonitoringDisabled setting of the agent anew on every snapshot.
	/// </summary>
	public class MonitoringOptions : IMonitoringOptions
	{
		public MonitoringSnapshot GetSnapshot()
		{
			return new MonitoringSnapshot(AgentSettings.GetBool("MonitoringDisabled"));
		}
	}
}
