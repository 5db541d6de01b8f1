// Types this part's classes build on that exist nowhere else: data holders, the logger the
// platform layer writes to, the process runner, the dispatcher host base and the stream writer base.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Gardalor.Config;

namespace Gardalor.PlatformDependent.PlatformInfo
{
	public enum PlatformOperatingSystem
	{
		Windows,
		Linux
	}

	[Flags]
	public enum PlatformDisabledFeatures
	{
		None = 0,
		CasperSdk = 1,
		JpegSdk = 2,
		PowerOn = 4,
		Bin2ImgSdk = 8,
		Deinterlace = 16
	}

	/// <summary>The operating system, the features it lacks, and its version.</summary>
	[Serializable]
	public class PlatformInformation
	{
		public PlatformInformation(PlatformOperatingSystem operatingSystem, PlatformDisabledFeatures disabledFeatures, Version osVersion)
		{
			OperatingSystem = operatingSystem;
			DisabledFeatures = disabledFeatures;
			OsVersion = osVersion;
		}

		public PlatformOperatingSystem OperatingSystem { get; }
		public PlatformDisabledFeatures DisabledFeatures { get; }
		public Version OsVersion { get; }
	}
}

namespace Gardalor.PlatformDependent.PerfomanceCounters.Exceptions
{
	[Serializable]
	public class MemoryStatusReadException : Exception
	{
		public MemoryStatusReadException(string message) : base(message) { }
		public MemoryStatusReadException(string message, Exception inner) : base(message, inner) { }
	}
}

namespace Gardalor.PlatformDependent.SystemDeviceInfo.Exceptions
{
	[Serializable]
	public class CpuInfoException : Exception
	{
		public CpuInfoException(string message) : base(message) { }
		public CpuInfoException(string message, Exception inner) : base(message, inner) { }
	}
}

namespace Gardalor.PlatformDependent.HardwareDiskDrive.Exceptions
{
	[Serializable]
	public class HardwareDiskDriveFormatException : Exception
	{
		public HardwareDiskDriveFormatException(string message) : base(message) { }
		public HardwareDiskDriveFormatException(string message, Exception inner) : base(message, inner) { }
	}
}

namespace Gardalor.PlatformDependent.Daemon.Exceptions
{
	[Serializable]
	public class DaemonNotFoundException : Exception
	{
		public DaemonNotFoundException(string message, Exception inner) : base(message, inner) { }
	}
}

namespace Gardalor.PlatformDependent.IpDevicePack.Exceptions
{
	[Serializable]
	public class IpDevicePackNotFoundException : Exception
	{
		public IpDevicePackNotFoundException() : base("The IP device pack is not installed") { }
	}
}

namespace PluginContracts
{
	/// <summary>A named logger of the platform layer, over the host's component logger.</summary>
	public class Logger
	{
		private readonly Abstractions.ComponentLogger logger;

		public Logger(string name)
		{
			logger = new Abstractions.ComponentLogger(name);
		}

		/// <summary>Info.</summary>
		public void VeK570Na9GU(string message) => logger.Info(message);

		/// <summary>Warning.</summary>
		public void JKJ57BlyxgT(string message) => logger.Warn(message);

		/// <summary>Error with its exception.</summary>
		public void f9y57Vlv7Ml(Exception exception, string message) => logger.Error(exception, message);

		public void f9y57Vlv7Ml(Exception exception) => logger.Error(exception, exception.Message);
	}
}

namespace PluginTools
{
	/// <summary>A slice of an array: the array, the offset and the count.</summary>
	public interface IBufferSegment<T>
	{
		T[] GetData();

		int GetOffset();

		int GetCount();
	}

	/// <summary>A frame's bytes queued for writing; the writer releases it when the write completes.</summary>
	public class WriteFrame : IBufferSegment<byte>
	{
		private readonly byte[] data;
		private readonly int offset;
		private readonly int count;
		private int references = 1;

		public WriteFrame(byte[] data, int offset, int count)
		{
			this.data = data;
			this.offset = offset;
			this.count = count;
		}

		public byte[] GetData() => data;

		public int GetOffset() => offset;

		public int GetCount() => count;

		public int References => references;

		/// <summary>Releases the given number of references.</summary>
		public void Release(int count) => Interlocked.Add(ref references, -count);
	}

	public static class RangeHelper<T> where T : IComparable<T>
	{
		/// <summary>The value held within [min, max].</summary>
		public static T Clamp(T value, T min, T max)
		{
			if (value.CompareTo(min) < 0)
				return min;
			return value.CompareTo(max) > 0 ? max : value;
		}
	}
}

namespace m7PtxAxH3O98Jrwsbct
{
	/// <summary>The platform layer's log: named loggers and the main log.</summary>
	internal static class AppLog
	{
		private static readonly Abstractions.ComponentLogger Main = new Abstractions.ComponentLogger("Platform");

		public static PluginContracts.Logger P5eRGA8CXg(string name) => new PluginContracts.Logger(name);

		public static void ExmRWlpQOA(Exception exception, string message) => Main.Error(exception, message);

		public static void tVbRvDa778(string message) => Main.Warn(message);
	}

	/// <summary>Logs the errors of one source, each key at most once per interval.</summary>
	internal class ErrorReporter
	{
		private readonly PluginContracts.Logger logger;
		private readonly int intervalMs;
		private readonly Dictionary<string, DateTime> lastWritten = new Dictionary<string, DateTime>();

		public ErrorReporter(string name, int intervalMs, bool unused)
		{
			logger = new PluginContracts.Logger(name);
			this.intervalMs = intervalMs;
		}

		public void ReportError(string key, Exception exception, string message, bool unused)
		{
			if (Due(key))
				logger.f9y57Vlv7Ml(exception, message);
		}

		public void WriteLimitedCountLog(string key, string message, bool unused)
		{
			if (Due(key))
				logger.JKJ57BlyxgT(message);
		}

		private bool Due(string key)
		{
			lock (lastWritten)
			{
				var now = DateTime.UtcNow;
				if (lastWritten.TryGetValue(key, out var last) && (now - last).TotalMilliseconds < intervalMs)
					return false;
				lastWritten[key] = now;
				return true;
			}
		}
	}

	internal static class LogHelper
	{
		public static void LogException(IErrorLogger source, Exception exception, string message)
		{
			source.LoggerInstance.f9y57Vlv7Ml(exception, source.GetFormattedLogStr(message));
		}
	}

	internal static class TimeConverter
	{
		/// <summary>Seconds since 1970-01-01 UTC.</summary>
		public static long ToUnixTimestamp(DateTime utc) => (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	/// <summary>Gives the user's password from the credentials (kept as given).</summary>
	internal static class Credentials
	{
		public static string GetPassword(Gardalor.AuthInfo authInfo) => authInfo.Password;
	}

	internal static class ServerConstants
	{
		/// <summary>The server's instance name.</summary>
		public const string InstanceName = "Gardalor";

		/// <summary>The prefix of the single-instance mutex.</summary>
		public const string jMMegVDX5I = "Gardalor.Server";
	}

	internal static class AppPaths
	{
		/// <summary>The program's folder.</summary>
		public static string OxsA2qekox() => AppDomain.CurrentDomain.BaseDirectory;
	}

	/// <summary>A process manager: starts processes and finds running ones by folder and name.</summary>
	public abstract class ProcessManagerBase
	{
		public abstract void StartProcess(ProcessStartInfo startInfo);

		public Process[] GetProcesses(string directory, string processName, bool ignoreDirectory) => FindProcesses(directory, processName, ignoreDirectory);

		protected abstract Process[] FindProcesses(string directory, string processName, bool ignoreDirectory);
	}

	/// <summary>Runs on its own thread the dispatcher loop a subclass sets up; work is posted to its Context.</summary>
	public abstract class DispatcherHostBase : IContextSource, IPostContext
	{
		private readonly Thread thread;

		protected DispatcherHostBase()
		{
			using (var ready = new ManualResetEvent(false))
			{
				thread = new Thread(() =>
				{
					Initialize();
					ready.Set();
					Run();
				}) { IsBackground = true, Name = GetType().Name };
				thread.Start();
				ready.WaitOne();
			}
		}

		protected SynchronizationContext Context { get; set; }

		protected abstract void Initialize();

		protected abstract void Run();

		protected abstract void Stop();

		public void Post(SendOrPostCallback callback, object state) => Context.Post(callback, state);

		public void Dispose()
		{
			Stop();
			thread.Join(5000);
		}
	}

	/// <summary>Writes buffers to a stream; counts the bytes handed to it.</summary>
	public abstract class StreamWriterBase : IStreamReader
	{
		public long BytesSent { get; private set; }

		public abstract bool Send(PluginTools.IBufferSegment<byte> segment);

		public abstract bool Send(byte[] buffer, int offset, int count, bool copy = false);

		public abstract void Dispose();

		protected void CountBytesSent(int count) => BytesSent += count;
	}

	public class ProcessSample
	{
		public ProcessSample(double cpuLoad, long privateMemoryKb, int threadCount)
		{
			CpuLoad = cpuLoad;
			PrivateMemoryKb = privateMemoryKb;
			ThreadCount = threadCount;
		}

		public double CpuLoad { get; }
		public long PrivateMemoryKb { get; }
		public int ThreadCount { get; }
	}

	public class SharedLoad
	{
		public SharedLoad(double cpuLoad, long totalMemoryBytes, long freeMemoryBytes)
		{
			CpuLoad = cpuLoad;
			TotalMemoryBytes = totalMemoryBytes;
			FreeMemoryBytes = freeMemoryBytes;
		}

		public double CpuLoad { get; }
		public long TotalMemoryBytes { get; }
		public long FreeMemoryBytes { get; }
	}

	public class NetworkLoad
	{
		public NetworkLoad(double linkSpeedMbps, double bandwidthMbps)
		{
			LinkSpeedMbps = linkSpeedMbps;
			BandwidthMbps = bandwidthMbps;
		}

		public double LinkSpeedMbps { get; }
		public double BandwidthMbps { get; }
	}

	public class PortsUpdateRequest
	{
		private readonly int externalHttpPort;
		private readonly int externalHttpsPort;

		public PortsUpdateRequest(int externalHttpPort, int externalHttpsPort)
		{
			this.externalHttpPort = externalHttpPort;
			this.externalHttpsPort = externalHttpsPort;
		}

		public int ExternalHttpPort() => externalHttpPort;

		public int ExternalHttpsPort() => externalHttpsPort;
	}

	public class CloudConfig
	{
		public string SslCertPath { get; set; }
		public string SslCertKeyPath { get; set; }
	}
}

namespace Gardalor
{
	public class NetworkAdapterInfo
	{
		public string Description { get; set; }
		public string ServiceName { get; set; }
		public bool IsDisabled { get; set; }
		public string MacAddress { get; set; }
		public string[] IpAddresses { get; set; }
		public string[] IpSubnets { get; set; }
		public string[] DnsServers { get; set; }
	}

	public class NetworkInterfaceInfo
	{
		public NetworkInterfaceInfo(string name, string type, int rate)
		{
			Name = name;
			Type = type;
			Rate = rate;
		}

		public string Name { get; }
		public string Type { get; }
		public int Rate { get; }
	}
}

namespace Gardalor.Util
{
	/// <summary>What a daemon is started with.</summary>
	public class ConnectionInfo
	{
	}

	/// <summary>Runs programs without a window, optionally waiting and reading their output.</summary>
	internal static class ProcessHelper
	{
		/// <summary>Called with each start info before the program starts (may change it).</summary>
		public static Action<ProcessStartInfo> BeforeStart;

		public static bool LaunchProgrammSilently(string fileName, string arguments, bool wait, int timeoutMs)
		{
			try
			{
				using (var process = Start(fileName, arguments, false))
				{
					if (!wait)
						return true;
					return process.WaitForExit(timeoutMs) && process.ExitCode == 0;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static bool LaunchProgrammSilentlyAndReadOutput(string fileName, string arguments, int timeoutMs, out string output)
		{
			output = string.Empty;
			try
			{
				using (var process = Start(fileName, arguments, true))
				{
					var reading = process.StandardOutput.ReadToEndAsync();
					if (!process.WaitForExit(timeoutMs) || !reading.Wait(timeoutMs))
						return false;
					output = reading.Result;
					return process.ExitCode == 0;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static Process Start(string fileName, string arguments, bool readOutput)
		{
			var startInfo = new ProcessStartInfo(fileName, arguments)
			{
				UseShellExecute = false,
				CreateNoWindow = true,
				RedirectStandardOutput = readOutput
			};
			BeforeStart?.Invoke(startInfo);
			return Process.Start(startInfo);
		}
	}

	internal static class DriveHelper
	{
		/// <summary>Whether the drive answers as ready within the timeout.</summary>
		public static bool utW3C2Jp5qs(DriveInfo drive, int timeoutMs)
		{
			var check = System.Threading.Tasks.Task.Run(() => drive.IsReady);
			return check.Wait(timeoutMs) && check.Result;
		}
	}
}

namespace ActiveDirectoryAuth
{
	/// <summary>Keeps the declared properties of synchronization context types.</summary>
	internal static class ExecutionContextHelper
	{
		private static readonly Dictionary<Type, Common.NetCore.Debian.ExecutionContext.SynchronizationContextProperties> Properties =
			new Dictionary<Type, Common.NetCore.Debian.ExecutionContext.SynchronizationContextProperties>();

		public static void DefinePropertyAttributes(Type type, Common.NetCore.Debian.ExecutionContext.SynchronizationContextProperties properties)
		{
			lock (Properties)
				Properties[type] = properties;
		}

		public static Common.NetCore.Debian.ExecutionContext.SynchronizationContextProperties GetPropertyAttributes(Type type)
		{
			lock (Properties)
				return Properties.TryGetValue(type, out var properties) ? properties : Common.NetCore.Debian.ExecutionContext.SynchronizationContextProperties.None;
		}
	}
}

namespace ActiveDirectoryAuth
{
	/// <summary>A disk as fdisk/parted/blkid report it: device path, identifier, size, interface, partitions.</summary>
	public class DriveHardware
	{
		public string Name { get; set; }
		public string Id { get; set; }
		public string Size { get; set; }
		public string InterfaceType { get; set; }
		public string Description { get; set; }
		public List<DrivePartition> Partitions { get; } = new List<DrivePartition>();
	}

	public class DrivePartition
	{
		public string Name { get; set; }
		public string Size { get; set; }
		public string Filesystem { get; set; }
		public bool IsBoot { get; set; }
		public string Uuid { get; set; }
		public string Mountpoint { get; set; }
	}

	/// <summary>S.M.A.R.T. data of a disk (not read on Linux).</summary>
	public class DriveHardwareSmartInfo
	{
	}
}
