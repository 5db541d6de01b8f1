namespace MonitoringAgent
{
	/// <summary>
	/// Names the product's service processes run and log under.
	/// </summary>
	public static class ServiceNames
	{
		public const string MonitoringAgent = "MonitoringAgent";
	}
}
