using System;
using System.Collections.Generic;
using System.IO;
using AppServices;

namespace m7PtxAxH3O98Jrwsbct
{
	/// <summary>
	/// Start-up description of an agent process: the host's service description (ServiceProcessDescription)
	/// plus the agent's logging, settings and storage, each set up under the application name.
	/// </summary>
	public abstract class StartupContextBase : ServiceProcessDescription
	{
		protected StartupContextBase(string name) : base(name)
		{
		}

		/// <summary>
		/// Gives the application its own log file (name.log) beside the main log.
		/// </summary>
		protected void InitializeLogging(string applicationName)
		{
			Logger.AddFileLogger(applicationName, null);
		}

		/// <summary>
		/// Reads the agent's settings file, applicationName.settings in the application directory
		/// (key=value lines, # starts a comment); a missing file leaves the defaults.
		/// </summary>
		protected void InitializeSettings(string applicationName)
		{
			AgentSettings.Load(Path.Combine(AppInfo.GetAppDirectory(), applicationName + ".settings"));
		}

		/// <summary>
		/// Creates the data folders the agent writes to (logs) under the data directory.
		/// </summary>
		protected void InitializeStorage(string applicationName)
		{
			Directory.CreateDirectory(Logger.LogDirectory);
		}
	}

	/// <summary>
	/// The agent's settings. DataDirectory points the agent at the video server's data directory,
	/// where it reads the server's stored settings (Config/SingleServerConfig.xml);
	/// MonitoringDisabled turns monitoring off on this machine.
	/// </summary>
	public static class AgentSettings
	{
		private static readonly Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public static void Load(string path)
		{
			lock (Values)
			{
				Values.Clear();
				if (File.Exists(path))
				{
					foreach (var line in File.ReadAllLines(path))
					{
						var text = line.Trim();
						var separator = text.IndexOf('=');
						if (text.Length == 0 || text[0] == '#' || separator <= 0)
							continue;
						Values[text.Substring(0, separator).Trim()] = text.Substring(separator + 1).Trim();
					}
				}
			}

			var dataDirectory = Get("DataDirectory");
			if (!string.IsNullOrEmpty(dataDirectory))
				ServerPaths.DataDirectory = dataDirectory;
		}

		public static string Get(string key)
		{
			lock (Values)
				return Values.TryGetValue(key, out var value) ? value : null;
		}

		public static void Set(string key, string value)
		{
			lock (Values)
				Values[key] = value;
		}

		public static bool GetBool(string key)
		{
			return bool.TryParse(Get(key), out var value) && value;
		}
	}
}
