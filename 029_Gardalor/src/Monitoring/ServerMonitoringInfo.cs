namespace Gardalor.Monitoring
{
	/// <summary>
	/// A server's state as its /serverinfo request reports it to monitoring.
	/// </summary>
	public class ServerMonitoringInfo
	{
		public string ServerVersion { get; set; }

		public string ServerEdition { get; set; }

		public string ServerState { get; set; }

		public double ArchiveSizeMb { get; set; }

		public double ArchiveWriteSpeedMBps { get; set; }

		public double ArchiveDepthDays { get; set; }

		public double UptimeHours { get; set; }

		public double Cpu { get; set; }

		public double RamMb { get; set; }

		public bool IsReplicationServer { get; set; }

		public int Threads { get; set; }

		public System.Collections.Generic.List<ConnectedClientInfo> Clients { get; set; } = new System.Collections.Generic.List<ConnectedClientInfo>();

		public System.Collections.Generic.List<CameraStatistic> Cameras { get; set; } = new System.Collections.Generic.List<CameraStatistic>();

		public ServerProblemsInfo Problems { get; set; } = new ServerProblemsInfo();
	}
}
