using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using AppServices;
using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.ConfigProviding.Requests.Server.ArchiveInfo;
using ServerConnection;
using Log = Imaging.Log;

namespace CameraStreamsStatistics
{
    /// <summary>The gateway's view of the config: its channels, and who may sign in (users and the super user).</summary>
    internal class MobileServerConfigurationModule : HostModule
    {
        public override void RegisterServices(ModuleServiceRegistry registrator, ModuleRegistrationContext configurationProvider)
        {
            registrator.AddSingleton<IChannelsConfigReader, GatewayChannelsConfigReader>();
            registrator.AddSingleton<IAuthorizator, ConfigAuthorizator>();
        }
    }

    /// <summary>The connection to the main server: which server holds a channel, and how requests go to it.</summary>
    internal class MacroscopSubModule : HostModule
    {
        public override void RegisterServices(ModuleServiceRegistry registrator, ModuleRegistrationContext configurationProvider)
        {
            registrator.AddSingleton<IServerForChannelResolver, ConfigServerForChannelResolver>();
            registrator.AddSingleton<RequestSender, RequestSender>();
        }
    }

    /// <summary>The gateway server's own parts: request lookup, server and connection control, config updates, system load.</summary>
    internal class ServerMainModule : HostModule
    {
        public override void RegisterServices(ModuleServiceRegistry registrator, ModuleRegistrationContext configurationProvider)
        {
            registrator.AddSingleton<IRequestProcessorLocator, RequestProcessorLocator>();
            registrator.AddSingleton<SdkServerController, SdkServerController>();
            registrator.AddSingleton<SdkConnectionController, SdkConnectionController>();
            registrator.AddSingleton<ConfigUpdateController, ConfigUpdateController>();
            registrator.AddSingleton<Imaging.CameraSource, Imaging.CameraSource>();
            registrator.AddSingleton<Imaging.IArchiveProvider, Imaging.ServerArchive>();
            registrator.AddSingleton<Imaging.IEventArchive, Imaging.ServerEventArchive>();
            registrator.AddSingleton<Frames2.FrameSourceFactory, Frames2.FrameSourceFactory>();
        }
    }

    /// <summary>The local stream server (streams to this machine's clients); it adds no services of its own here.</summary>
    internal class LocalStreamServer : HostModule
    {
    }

    /// <summary>The gateway's stored settings (this server's settings file).</summary>
    internal class GatewayConfigService : HostModule
    {
    }

    /// <summary>Registration of processors other modules bring; the gateway's own are registered by MacroscopModule.</summary>
    internal class RequestProcessorRegistrationModule : HostModule
    {
    }

    /// <summary>The user interface (tray) of the gateway; none in a console run.</summary>
    internal class UserInterfaceModule : HostModule
    {
    }

    /// <summary>The local backup of the common config the gateway loads (CommonConfigLoader).</summary>
    internal class ConfigBackupKeeper : HostModule
    {
    }

    public interface IServerTimeProvider
    {
    }

    public class ServerTimeProvider : IServerTimeProvider
    {
    }

    public interface IUserInterfaceInformationProvider
    {
    }

    public class UserInterfaceInformationProvider : IUserInterfaceInformationProvider
    {
    }

    public interface IServerEventsManager
    {
    }

    public class ServerEventsManager : IServerEventsManager
    {
    }

    public interface IRequestProcessorsRegistry
    {
    }

    public class RequestProcessorsRegistry : IRequestProcessorsRegistry
    {
    }

    public interface ICommandsProcessorsRegistry
    {
    }

    public class CommandsProcessorsRegistry : ICommandsProcessorsRegistry
    {
    }

    /// <summary>The channels of the common config the gateway holds.</summary>
    public class GatewayChannelsConfigReader : IChannelsConfigReader
    {
        private readonly ICommonConfigReader _configReader;

        public GatewayChannelsConfigReader(ICommonConfigReader configReader)
        {
            _configReader = configReader;
        }

        public IEnumerable<SecChannel> SecChannels
        {
            get
            {
                var config = _configReader.GetCommonConfig();
                return config == null ? Enumerable.Empty<SecChannel>() : config.ChannelsConfig.SecChannels.ToList();
            }
        }

        public ChannelFullConfig FindChannelConfig(Guid channelId)
        {
            var config = _configReader.GetCommonConfig();
            var channel = config?.ChannelsConfig.SecChannels.FirstOrDefault(c => c.Id == channelId);
            if (channel == null)
                return null;
            return new ChannelFullConfig { ChDef = channel, Bindings = config.TryGetBindings(channelId) ?? new ChannelBindings() };
        }
    }

    /// <summary>The gateway server's licence: requests that need one are served only while a licence is read.</summary>
    public class SdkServerController
    {
        private readonly ILicenseParametersReader _licence;

        public SdkServerController(ILicenseParametersReader licence)
        {
            _licence = licence;
            Current = this;
        }

        /// <summary>The gateway's licence gate (the last made), for the processors that check the licence themselves.</summary>
        public static SdkServerController Current { get; private set; }

        public bool IsLicensed()
        {
            // as the server's licence check: parameters start empty, a licence read from a key has its id
            return _licence != null && _licence.LicenseParameters != null && _licence.LicenseInformation != null
                && !string.IsNullOrEmpty(_licence.LicenseInformation.LicenseId);
        }
    }

    /// <summary>The clients' connections to the gateway server.</summary>
    public class SdkConnectionController
    {
        public int ConnectionCount => NetworkingServer.GetDevices().Count;
    }

    /// <summary>
    /// Follows the common config for the gateway: while started it reloads and applies it every few
    /// seconds (the gateway's ApplyConfiguration keeps a config whose id and revision are unchanged).
    /// </summary>
    public class ConfigUpdateController
    {
        private Timer _timer;
        private Guid _serverId;

        public int PeriodMs { get; set; } = 5000;

        public void Start(Guid serverId, Func<object> getState, IArchiveInfoRequestCreator archiveInfoRequestCreator)
        {
            _serverId = serverId;
            _timer = new Timer(_ => Update(), null, PeriodMs, PeriodMs);
        }

        private void Update()
        {
            try
            {
                if (GatewayService.TryGetInstance(out var gateway))
                    gateway.ApplyConfiguration();
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Config update failed");
            }
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>
    /// The statistics of the cameras' streams the gateway receives: a camera's info appears with the
    /// first frame of one of its streams (FrameReceived), and carries each stream's last picture size.
    /// </summary>
    public class CameraStreamsSettingsProvider : CameraStreamsSource
    {
        private readonly Dictionary<Guid, CameraStreamsInfo> _infos = new Dictionary<Guid, CameraStreamsInfo>();
        private volatile bool _started;

        public override IEnumerable<CameraStreamsInfo> GetAllStreamsInfos()
        {
            lock (_infos)
                return _infos.Values.ToList();
        }

        public override void Start()
        {
            _started = true;
        }

        public void FrameReceived(Guid channelId, Gardalor.IpDevices.ChannelStreamTypes streamType,
            Gardalor.RealTimeFrameProviding.Statistics.FrameSize size, DateTime time)
        {
            if (!_started)
                return;
            CameraStreamsInfo info;
            lock (_infos)
                if (!_infos.TryGetValue(channelId, out info))
                    _infos[channelId] = info = new CameraStreamsInfo(channelId);
            info.ChannelStatistics.GetOrAddStreamStatistics(streamType).AddFrame(size, time);
        }

        /// <summary>
        /// A frame a channel received: its picture size is read from the sequence parameter set an H.264 key
        /// frame carries (its init data, or its own bytes); other frames keep the size the stream showed last.
        /// </summary>
        public void FrameReceived(Guid channelId, Gardalor.IpDevices.ChannelStreamTypes streamType, Gardalor.Frames.RawFrame frame)
        {
            var key = frame as Gardalor.Frames.Video.RawH264IFrame;
            if (key == null)
                return;
            var sps = CydaTra.Utils.H264SpsHelper.Read(key.SpecInitData);
            if (sps.Width == 0 && key.UndecodedRefData != null)
                sps = CydaTra.Utils.H264SpsHelper.Read(key.UndecodedRefData.GetPixels());
            FrameReceived(channelId, streamType, new Gardalor.RealTimeFrameProviding.Statistics.FrameSize(sps.Width, sps.Height), DateTime.UtcNow);
        }
    }
}

namespace Imaging
{
    /// <summary>The machine the gateway runs on (its load) and the writers of the clients' streams.</summary>
    public class CameraSource
    {
        private readonly SystemEnvironment _environment = new SystemEnvironment();
        private readonly ResponseStreamFactory _streamFactory = new ResponseStreamFactory();

        public SystemEnvironment GetSystemEnvironment() => _environment;

        /// <summary>Makes the queued writers the streaming processors send their parts through.</summary>
        public ResponseStreamFactory GetStreamFactory() => _streamFactory;

        /// <summary>This machine's SDK view: its memory.</summary>
        public IMacroscopSdk CreateSdk() => new MachineSdk();

        private readonly CameraStreamsStatistics.JpegEncoderTask _jpegEncoderTask = new CameraStreamsStatistics.JpegEncoderTask();

        private readonly HttpClientContext _httpClientContext = new HttpClientContext();

        /// <summary>The HTTP client the mobile stream's load balancing pings other servers with.</summary>
        public HttpClientContext AssignToken() => _httpClientContext;

        /// <summary>The JPEG writer of the site request's pictures.</summary>
        public CameraStreamsStatistics.JpegEncoderTask GetJpegEncoderTask() => _jpegEncoderTask;
    }

    public class SystemEnvironment
    {
        private readonly LoadMonitor _loadMonitor = new LoadMonitor();

        public LoadMonitor GetLoadMonitor() => _loadMonitor;
    }

    public struct SystemLoad
    {
        public int CpuUsage;
    }

    /// <summary>
    /// This machine's CPU use in percent over the last second or so: from /proc/stat where there is
    /// one, else from this process's processor time.
    /// </summary>
    public class LoadMonitor
    {
        private readonly object _sync = new object();
        private long _lastBusy, _lastTotal;
        private DateTime _lastTime = DateTime.MinValue;
        private int _last;

        public SystemLoad GetCurrentLoad()
        {
            lock (_sync)
            {
                if ((DateTime.UtcNow - _lastTime).TotalMilliseconds >= 500)
                {
                    long busy, total;
                    ReadTimes(out busy, out total);
                    if (_lastTime != DateTime.MinValue && total > _lastTotal)
                        _last = (int)(100 * (busy - _lastBusy) / (total - _lastTotal));
                    _lastBusy = busy;
                    _lastTotal = total;
                    _lastTime = DateTime.UtcNow;
                }
                return new SystemLoad { CpuUsage = Math.Max(0, Math.Min(100, _last)) };
            }
        }

        private static void ReadTimes(out long busy, out long total)
        {
            if (File.Exists("/proc/stat"))
            {
                var fields = File.ReadLines("/proc/stat").First().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Skip(1).Select(long.Parse).ToArray();
                total = fields.Sum();
                busy = total - fields[3] - (fields.Length > 4 ? fields[4] : 0);
                return;
            }
            busy = (long)Process.GetCurrentProcess().TotalProcessorTime.TotalMilliseconds;
            total = (long)(DateTime.UtcNow - new DateTime(2000, 1, 1)).TotalMilliseconds * Environment.ProcessorCount;
        }
    }

    /// <summary>The load monitor the program reports from.</summary>
    public static class SystemInfoProvider
    {
        public static LoadMonitor LoadMonitor { get; private set; }

        public static void SetLoadMonitor(LoadMonitor loadMonitor)
        {
            LoadMonitor = loadMonitor;
        }

        public static RamManager CreateRamManager(MemoryManager memoryManager) => new RamManager();
    }
}
