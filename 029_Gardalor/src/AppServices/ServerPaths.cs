using System.IO;

namespace AppServices
{
	/// <summary>
	/// Where the server keeps its files. Everything lies under the data directory, which is the
	/// application directory unless DataDirectory is set; configs go to its Config folder.
	/// </summary>
	public static class ServerPaths
	{
		private static string _dataDirectory;

		public static string DataDirectory
		{
			get { return _dataDirectory ?? AppInfo.GetAppDirectory(); }
			set { _dataDirectory = value; }
		}

		/// <summary>The application directory, where older versions kept their config files.</summary>
		public static string LegacyConfigDirectory => AppInfo.GetAppDirectory();

		/// <summary>The old location of the server config files (see LegacyConfigDirectory).</summary>
		public static string AJKFXxmHKG => LegacyConfigDirectory;

		public static string instanceNameFilePath => Path.Combine(DataDirectory, "InstanceName");

		public static string InitCounterFilePath => Path.Combine(DataDirectory, "InitCounter");

		public static string NetworkServerInitProblemsFilePath => Path.Combine(DataDirectory, "NetworkServerInitProblems");

		public static string UpnpDisabledFilePath => Path.Combine(DataDirectory, "UpnpDisabled");

		public static string GetApplicationPath()
		{
			return AppInfo.GetAppDirectory();
		}

		public static string GetLogDirectory()
		{
			return Path.Combine(DataDirectory, "Logs");
		}

		public static string GetConfigDirectory()
		{
			return Path.Combine(DataDirectory, "Config");
		}

		/// <summary>The directory the server config files are kept in (the config directory).</summary>
		public static string lJsewmvXQ9()
		{
			return GetConfigDirectory();
		}

		public static string GetReplicationConfigPath()
		{
			return Path.Combine(GetConfigDirectory(), "ReplicationConfig.xml");
		}

		public static string GetArchiveConfigPath()
		{
			return Path.Combine(GetConfigDirectory(), "ArchiveConfig.xml");
		}

		public static string GetArchiveVersionFilePath()
		{
			return Path.Combine(GetConfigDirectory(), "ArchiveVersion");
		}

		/// <summary>The server id file.</summary>
		public static string vqYiTEvy6j()
		{
			return Path.Combine(GetConfigDirectory(), "ServerId");
		}

		/// <summary>The stored common config.</summary>
		public static string uPFiktfcCU()
		{
			return Path.Combine(GetConfigDirectory(), "Current.CmnConf");
		}

		/// <summary>The server settings file.</summary>
		public static string nKPiGAcQK2()
		{
			return Path.Combine(GetConfigDirectory(), "ServerSettings.xml");
		}

		/// <summary>The users file.</summary>
		public static string cPkifSMB8v()
		{
			return Path.Combine(GetConfigDirectory(), "Users.xml");
		}

		/// <summary>The marker file of a moved Configs folder: the action config.</summary>
		public static string j8BiJ72rUs()
		{
			return Path.Combine(GetConfigDirectory(), "ActionConfig.xml");
		}

		/// <summary>The server's network drives file.</summary>
		public static string E2biAV2EWh()
		{
			return Path.Combine(GetConfigDirectory(), "NetworkDrives.xml");
		}

		/// <summary>The server's certificate settings file.</summary>
		public static string YCAioY5l29()
		{
			return Path.Combine(GetConfigDirectory(), "Certificates.xml");
		}

		/// <summary>The saved server state.</summary>
		public static string fQCiPcGiKX()
		{
			return Path.Combine(GetConfigDirectory(), "ServerState.bin");
		}

		/// <summary>The local config backup directory.</summary>
		public static string bDoiuUwDld()
		{
			return Path.Combine(DataDirectory, "ConfigsBackups");
		}

		/// <summary>The directory holding the UpdateFiles folder.</summary>
		public static string gaJiDky4Cl()
		{
			return DataDirectory;
		}

		/// <summary>The directory the updater leaves its exit code file in.</summary>
		public static string HMWi2nNcKa()
		{
			return DataDirectory;
		}

		/// <summary>The directory of the version backups an update can roll back to.</summary>
		public static string DMliMtPHb3()
		{
			return Path.Combine(DataDirectory, "UpdateBackups");
		}
	}
}
