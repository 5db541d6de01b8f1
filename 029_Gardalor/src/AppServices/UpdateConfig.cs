using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace AppServices
{
	/// <summary>
	/// The platform services of the server process: processes, timers, the firewall, the hardware
	/// id, power and system paths.
	/// </summary>
	public class UpdateConfig
	{
		private readonly ProcessProvider _processProvider = new ProcessProvider();
		private readonly SchedulerFactory _schedulerFactory = new SchedulerFactory();
		private readonly TimerFactory _timerFactory = new TimerFactory();
		private readonly Firewall _firewall = new Firewall();
		private readonly HardwareInfo _hardwareInfo = new HardwareInfo();
		private readonly PowerManager _powerManager = new PowerManager();
		private readonly SystemPaths _systemPaths = new SystemPaths();
		private readonly DriveManager _driveManager = new DriveManager();

		public virtual ProcessProvider GetProcessProvider() => _processProvider;

		public virtual SchedulerFactory GetSchedulerFactory() => _schedulerFactory;

		public virtual TimerFactory GetTimerFactory() => _timerFactory;

		public virtual Firewall GetFirewall() => _firewall;

		public virtual HardwareInfo GetHardwareInfo() => _hardwareInfo;

		public virtual PowerManager GetPowerManager() => _powerManager;

		public virtual SystemPaths GetSystemPaths() => _systemPaths;

		public virtual DriveManager GetDriveManager() => _driveManager;	}

	/// <summary>
	/// Opens ports for the server. Rules are only logged: this host has no firewall the
	/// server manages.
	/// </summary>
	public class Firewall
	{
		public virtual void OpenTcpPort(int port, string ruleName)
		{
			Logger.Info("Firewall rule " + ruleName + ": TCP port " + port + " open");
		}

		public virtual void OpenUdpPort(int port, string ruleName)
		{
			Logger.Info("Firewall rule " + ruleName + ": UDP port " + port + " open");
		}
	}

	public class HardwareInfo
	{
		/// <summary>
		/// The id of this machine: the smallest physical address of its network adapters, or the
		/// machine name when there is none.
		/// </summary>
		public virtual string GetHardwareId()
		{
			var address = NetworkInterface.GetAllNetworkInterfaces()
				.Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				.Select(n => n.GetPhysicalAddress().ToString())
				.Where(a => !string.IsNullOrEmpty(a) && a.Trim('0').Length > 0)
				.OrderBy(a => a, StringComparer.Ordinal)
				.FirstOrDefault();
			return address ?? Environment.MachineName;
		}
	}

	public class PowerManager
	{
		/// <summary>Asks the system to restart.</summary>
		public virtual void Reboot()
		{
			Logger.Info("Reboot requested");
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				System.Diagnostics.Process.Start("shutdown", "/r /t 0");
			else
				System.Diagnostics.Process.Start("shutdown", "-r now");
		}
	}

	public class SystemPaths
	{
		/// <summary>The root of the drive the system runs from, e.g. C:\ or /.</summary>
		public virtual string GetSystemDriveName()
		{
			return Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System)) is string root && root.Length > 0
				? root
				: Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory);
		}
	}
}
