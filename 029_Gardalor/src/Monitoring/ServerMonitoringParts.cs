using System;

namespace Gardalor.Monitoring
{
	/// <summary>What kind of program a connected client is.</summary>
	public enum ClientType
	{
		Desktop = 0,
		Console = 1,
		VideowallConsole = 2,
		Mobile = 3,
		Web = 4
	}

	/// <summary>One client connected to a server, as the monitoring report lists it.</summary>
	public class ConnectedClientInfo
	{
		public ConnectedClientInfo()
		{
		}

		public ConnectedClientInfo(string ipAddress, string displayName, Guid clientId, ClientType clientType)
		{
			IpAddress = ipAddress;
			DisplayName = displayName;
			ClientId = clientId;
			ClientType = clientType;
		}

		public string IpAddress { get; set; }

		public string DisplayName { get; set; }

		public Guid ClientId { get; set; }

		public ClientType ClientType { get; set; }
	}

	/// <summary>One camera of a server, as the monitoring report lists it.</summary>
	public class CameraStatistic
	{
		public Guid Id { get; set; }

		public string Name { get; set; }

		public bool IsConnected { get; set; }

		public bool IsRecording { get; set; }

		public double Fps { get; set; }

		public double BitrateKbps { get; set; }
	}

	/// <summary>Archive failures of a server; HddSmartOk is null when a drive did not answer.</summary>
	public class ArchiveErrors
	{
		public ArchiveErrors()
		{
		}

		public ArchiveErrors(bool dbSavingError, bool framesSavingError, bool allDrivesCorrupted, bool? disksDegraded, bool? hddSmartOk)
		{
			DbSavingError = dbSavingError;
			FramesSavingError = framesSavingError;
			AllDrivesCorrupted = allDrivesCorrupted;
			DisksDegraded = disksDegraded;
			HddSmartOk = hddSmartOk;
		}

		public bool DbSavingError { get; set; }

		public bool FramesSavingError { get; set; }

		public bool AllDrivesCorrupted { get; set; }

		public bool? DisksDegraded { get; set; }

		public bool? HddSmartOk { get; set; }
	}

	/// <summary>The problems a server reports to monitoring.</summary>
	public class ServerProblemsInfo
	{
		public bool NoConfigSynchronization { get; set; }

		public ArchiveErrors ArchiveErrors { get; set; }

		public bool SubSystemsOverload { get; set; }

		public bool LicenseProblem { get; set; }

		public bool ReservedModeActivated { get; set; }
	}
}
