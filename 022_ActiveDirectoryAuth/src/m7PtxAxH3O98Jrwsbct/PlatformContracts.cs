// The host-side contracts this part implements (defined nowhere else): written from the members
// the classes of this part implement and call.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Channels;
using System.ServiceProcess;
using System.Threading;
using Gardalor;
using Gardalor.ActiveDirectory;
using Gardalor.Config;
using Gardalor.PlatformDependent;
using Gardalor.PlatformDependent.PlatformInfo;
using Gardalor;
using ActiveDirectoryAuth;

namespace MbC6LMPmWhuqQH9iHviO
{
	/// <summary>Options of a timer (none are read by the Linux timers).</summary>
	public interface ITimerOptions
	{
	}
}

namespace PluginContracts
{
	/// <summary>Marks the services the host hands its secrets to (carries no members).</summary>
	public interface IDbPasswordProvider
	{
	}
}

namespace m7PtxAxH3O98Jrwsbct
{
	/// <summary>Directory (Active Directory) login of one user.</summary>
	public interface IDirectoryUserLookup
	{
		System.DirectoryServices.DirectoryEntry GetDirectoryEntry();

		ActiveDirectoryUser GetCurrentUser();

		User FindMatchingUser(IList<User> users);
	}

	public interface ITimer
	{
		bool Enabled { get; set; }

		TimeSpan Interval { get; set; }

		void Start();

		void Stop();
	}

	public interface ITimerFactory
	{
		ITimer CreateTimer(TimeSpan interval, MbC6LMPmWhuqQH9iHviO.ITimerOptions options, EventHandler eventHandler, IContextSource contextSource);
	}

	/// <summary>An execution context work can be handed to (a dispatcher thread).</summary>
	public interface IContextSource : IDisposable
	{
	}

	public interface IPortOpener
	{
		bool OpenTcpPort(int port, string chainPrefix);

		bool OpenUdpPort(int port, string chainPrefix);
	}

	public interface ICpuInfo
	{
		int GetCpuFrequency();

		string GetPlatformName();
	}

	public interface IStringSource
	{
		IEnumerable<string> GetItems();
	}

	public interface IPlatformProvider
	{
		ICpuInfo GetCpuInfoProvider();

		IStringSource CreateEmptySource();
	}

	public interface IPowerController
	{
		void Reboot();

		void PowerOff();
	}

	public interface ISystemClock
	{
		void SetSystemTime(DateTime time);
	}

	public interface IDiskInventory
	{
		List<DriveHardware> GetDrives();

		void FormatDrive(string name, CancellationToken cancellationToken);

		DriveHardwareSmartInfo GetSmartInfo(string driveName);

		void MountDataPartitions();
	}

	public interface IPlatformInformationProvider
	{
		PlatformInformation PlatformInformation { get; }
	}

	public interface IVersionProvider
	{
		string Jpu5HQB7tw3();

		Version GetVersion();
	}

	public interface IPerformanceProvider
	{
		ProcessSample GetProcessSample();

		SharedLoad GetSharedLoad();

		Dictionary<NetworkInterface, NetworkLoad> GetNetworkLoads();
	}

	public interface PerformanceProviderFactoryBase
	{
		IPerformanceProvider CreateProvider();
	}

	public interface IMemoryStatus
	{
		long GetTotalBytes();

		void SetTotalBytes(long bytes);

		long GetFreeBytes();

		void SetFreeBytes(long bytes);
	}

	public interface IMemoryReader
	{
		IMemoryStatus ReadMemoryStatus();
	}

	public interface INetworkMetrics
	{
		double GetLinkSpeedMbps(NetworkInterface x);

		double GetBandwidthMbps(NetworkInterface x);
	}

	public interface IDriveLocator
	{
		DriveInfo GetDriveForPath(string path);

		DriveInfo GetLargestDrive();

		IEnumerable<DriveInfo> GetLocalDrives();

		void Refresh();

		string GetDriveLabel(string path);

		bool MountNetworkDrive(ServerCore.NetworkDriveSettings netDrive, bool bN);

		bool Kcp5HromU7m(ServerCore.NetworkDriveSettings netDrive);

		void GrantFolderAccess(string path);
	}

	public interface INginxPortsUpdater
	{
		void UpdatePorts(PortsUpdateRequest request);
	}

	public interface INginxConfigManager
	{
		bool IsSecureConnection(NameValueCollection debugParameters);

		bool IsSecureConnection(Dictionary<string, string> debugParameters);
	}

	/// <summary>Entry processors' base contracts (carry no members of their own).</summary>
	public interface WMsx1MrsZCsESXugK9P
	{
	}

	public interface iwEoHSrt9dbrgkW8sqd
	{
	}

	public interface ICertificateCallback
	{
		void OnCertificate(int id, X509Certificate2 certificate);
	}

	public interface PasswordProviderBase
	{
		bool TryGetPassword(out string password);
	}

	public interface IPostContext
	{
		void Post(SendOrPostCallback callback, object state);
	}

	public interface IDispatcherHostFactory
	{
		IContextSource CreateHost();
	}

	public interface IErrorLogger
	{
		PluginContracts.Logger LoggerInstance { get; }

		string GetFormattedLogStr(string message);
	}

	public interface IStreamReader : IDisposable
	{
		bool Send(PluginTools.IBufferSegment<byte> segment);

		bool Send(byte[] buffer, int offset, int count, bool copy = false);
	}

	public interface IStreamReaderFactory
	{
		IStreamReader CreateReader(Stream stream, int retryCount = 5, int msDelay = 0);

		bool IsSupported();
	}

	public interface IMessageSink
	{
		void Write(string message);
	}

	public interface IBitmapFactory
	{
		Bitmap CreateBitmap(int width, int height, byte[] data, int stride);
	}

	public interface IBufferManagerFactory
	{
		BufferManager CreateBufferManager(long maxBufferPoolSize, int maxBufferSize);
	}

	public interface IIpDevicePack
	{
		Version GetInstalledVersion();

		Version GetLatestVersion();

		string GetInstallPath();
	}

	public interface INetworkAdapterProvider
	{
		List<NetworkAdapterInfo> GetNetworkAdapters();

		IEnumerable<NetworkInterfaceInfo> GetNetworkInterfaces();

		void ConfigureAdapter(string adapterName, string description, bool useDhcp, string[] ipAddresses, string[] subnetMasks, string[] gateways, string[] dnsServers);
	}

	public interface IServerEnvironment
	{
		int FileSizeLimit { get; }
		string ServiceName { get; }
		string InstanceName { get; }
		string NvrModeArgument { get; }
		string LicenseServiceName { get; }
		string FfmpegPath { get; }
		string PipePrefix { get; }

		string PathSeparator();

		bool IsInstanceRunning(int instanceNumber);

		string DefaultArguments();

		Mutex CreateNamedMutex(string name, out bool createdNew);

		Mutex CreateMutex(string name);

		EventWaitHandle CreateEventWaitHandle(string name, bool initialState);

		MemoryMappedFile CreateMemoryMappedFile(string name, int capacity);

		ProcessStartInfo CreateDotnetStartInfo(string assemblyName, string arguments);

		void Initialize();

		IEnumerable<double[]> GetResolutions();
	}

	public interface ICloudConfigProvider
	{
		CloudConfig GetCloudConfig();
	}
}

namespace Gardalor.Util
{
	public interface StreamWorker
	{
		event EventHandler Started;

		event EventHandler Stopped;

		event EventHandler Paused;

		event EventHandler Continued;

		void Start();

		void Stop();
	}

	public interface StreamFactory
	{
		StreamWorker CreateDaemon(ConnectionInfo connectionInfo);

		ServiceControllerStatus GetServiceStatus(string serviceName);
	}
}
