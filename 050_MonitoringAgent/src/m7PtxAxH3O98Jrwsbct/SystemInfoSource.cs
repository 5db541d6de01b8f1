using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace m7PtxAxH3O98Jrwsbct
{
	public interface ISystemInfoSource
	{
		ISystemInfo GetSystemInfo();
	}

	public interface ISystemInfo
	{
		ISystemMonitor CreateMonitor();
	}

	/// <summary>
	/// Samples this machine; rates and CPU load are measured between two calls of the same monitor.
	/// </summary>
	public interface ISystemMonitor
	{
		ResourceUsage GetResourceUsage();

		IDictionary<NetworkInterface, NetworkRate> GetNetworkInterfaces();
	}

	public class ResourceUsage
	{
		public ResourceUsage(double cpuUsage, long totalMemory, long freeMemory)
		{
			CpuUsage = cpuUsage;
			TotalMemory = totalMemory;
			FreeMemory = freeMemory;
		}

		/// <summary>CPU load of the whole machine in percent (0..100).</summary>
		public double CpuUsage { get; }

		/// <summary>Physical memory in bytes.</summary>
		public long TotalMemory { get; }

		/// <summary>Physical memory available in bytes.</summary>
		public long FreeMemory { get; }
	}

	/// <summary>
	/// An adapter's traffic in bytes per second since the monitor's previous look at it.
	/// </summary>
	public class NetworkRate
	{
		private readonly double _receive;
		private readonly double _send;

		public NetworkRate(double receive, double send)
		{
			_receive = receive;
			_send = send;
		}

		public double GetReceiveRate()
		{
			return _receive;
		}

		public double GetSendRate()
		{
			return _send;
		}
	}

	/// <summary>
	/// Reads this machine's figures from /proc on Linux and from the Win32 API on Windows.
	/// </summary>
	public class SystemInfoSource : ISystemInfoSource, ISystemInfo
	{
		public ISystemInfo GetSystemInfo()
		{
			return this;
		}

		public ISystemMonitor CreateMonitor()
		{
			return new SystemMonitor();
		}
	}

	internal class SystemMonitor : ISystemMonitor
	{
		private readonly object _sync = new object();
		private readonly Dictionary<string, Tuple<long, long, long>> _lastTraffic = new Dictionary<string, Tuple<long, long, long>>();
		private ulong _lastIdle;
		private ulong _lastTotal;

		public ResourceUsage GetResourceUsage()
		{
			lock (_sync)
			{
				ulong idle, total;
				long totalMemory, freeMemory;
				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				{
					ReadWindowsTimes(out idle, out total);
					ReadWindowsMemory(out totalMemory, out freeMemory);
				}
				else
				{
					ReadProcStat(out idle, out total);
					ReadProcMeminfo(out totalMemory, out freeMemory);
				}

				// Load over the time since the previous call; the first call measures since boot.
				var totalDelta = total - _lastTotal;
				var idleDelta = idle - _lastIdle;
				var cpu = totalDelta == 0 ? 0 : 100.0 * (totalDelta - Math.Min(idleDelta, totalDelta)) / totalDelta;
				_lastIdle = idle;
				_lastTotal = total;
				return new ResourceUsage(cpu, totalMemory, freeMemory);
			}
		}

		public IDictionary<NetworkInterface, NetworkRate> GetNetworkInterfaces()
		{
			lock (_sync)
			{
				var result = new Dictionary<NetworkInterface, NetworkRate>();
				var now = Stopwatch.GetTimestamp();
				foreach (var adapter in NetworkInterface.GetAllNetworkInterfaces()
					.Where(a => a.NetworkInterfaceType != NetworkInterfaceType.Loopback && a.OperationalStatus == OperationalStatus.Up))
				{
					var statistics = adapter.GetIPv4Statistics();
					long received = statistics.BytesReceived, sent = statistics.BytesSent;
					double receiveRate = 0, sendRate = 0;
					if (_lastTraffic.TryGetValue(adapter.Id, out var last) && now > last.Item3)
					{
						var seconds = (now - last.Item3) / (double)Stopwatch.Frequency;
						receiveRate = Math.Max(0, received - last.Item1) / seconds;
						sendRate = Math.Max(0, sent - last.Item2) / seconds;
					}

					_lastTraffic[adapter.Id] = Tuple.Create(received, sent, now);
					result[adapter] = new NetworkRate(receiveRate, sendRate);
				}

				return result;
			}
		}

		private static void ReadProcStat(out ulong idle, out ulong total)
		{
			// First line: cpu user nice system idle iowait irq softirq steal ...
			var fields = File.ReadLines("/proc/stat").First().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			var values = fields.Skip(1).Take(8).Select(ulong.Parse).ToArray();
			idle = values[3] + (values.Length > 4 ? values[4] : 0);
			total = 0;
			foreach (var value in values)
				total += value;
		}

		private static void ReadProcMeminfo(out long totalMemory, out long freeMemory)
		{
			long total = 0, available = -1, free = 0;
			foreach (var line in File.ReadLines("/proc/meminfo"))
			{
				var parts = line.Split(new[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length < 2)
					continue;
				var kb = long.Parse(parts[1]) * 1024;
				if (parts[0] == "MemTotal") total = kb;
				else if (parts[0] == "MemAvailable") available = kb;
				else if (parts[0] == "MemFree") free = kb;
			}

			totalMemory = total;
			freeMemory = available >= 0 ? available : free;
		}

		[StructLayout(LayoutKind.Sequential)]
		private class MemoryStatusEx
		{
			public uint Length = (uint)Marshal.SizeOf(typeof(MemoryStatusEx));
			public uint MemoryLoad;
			public ulong TotalPhys;
			public ulong AvailPhys;
			public ulong TotalPageFile;
			public ulong AvailPageFile;
			public ulong TotalVirtual;
			public ulong AvailVirtual;
			public ulong AvailExtendedVirtual;
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool GlobalMemoryStatusEx([In, Out] MemoryStatusEx buffer);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool GetSystemTimes(out long idleTime, out long kernelTime, out long userTime);

		private static void ReadWindowsMemory(out long totalMemory, out long freeMemory)
		{
			var status = new MemoryStatusEx();
			if (!GlobalMemoryStatusEx(status))
				throw new System.ComponentModel.Win32Exception();
			totalMemory = (long)status.TotalPhys;
			freeMemory = (long)status.AvailPhys;
		}

		private static void ReadWindowsTimes(out ulong idle, out ulong total)
		{
			// Kernel time includes idle time.
			if (!GetSystemTimes(out var idleTime, out var kernelTime, out var userTime))
				throw new System.ComponentModel.Win32Exception();
			idle = (ulong)idleTime;
			total = (ulong)(kernelTime + userTime);
		}
	}
}
