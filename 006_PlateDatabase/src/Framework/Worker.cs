using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Action_;
using Gardalor.Config;
using Gardalor.Common;
using MacroscopSdk;

// The worker API the plate database's channel worker is written against, on the server's function contract
// (029 ObjectSegmentatorService): the server's function host creates one per channel, configures it with the
// channel's start info, starts it and passes it the commands clients send.
namespace Framework
{
    /// <summary>
    /// A configuration item with its id and name (a channel).
    /// </summary>
    public interface IIdentifiedItem
    {
        Guid Id { get; }

        string Name { get; }
    }

    /// <summary>
    /// Marks a class as a channel worker of a plug-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class WorkerModuleAttribute : Attribute
    {
    }

    /// <summary>
    /// The server's side a worker reads at start: the archive (channel information and frames), the server's
    /// configuration (channels, database) and the plug-in settings.
    /// </summary>
    public class PluginHost : Markers.ServiceHost
    {
        private readonly ChannelInfoSource channelInfo;
        private readonly WorkerConfiguration configuration;
        private readonly PluginSettingsSource pluginSettings;

        public PluginHost(ChannelInfoSource channelInfo, WorkerConfiguration configuration, PluginSettingsSource pluginSettings, ISystemConfiguration systemConfiguration)
            : base(systemConfiguration)
        {
            this.channelInfo = channelInfo;
            this.configuration = configuration;
            this.pluginSettings = pluginSettings;
        }

        public ChannelInfoSource GetContext() => channelInfo;

        public ChannelInfoSource GetChannelInfoSource() => channelInfo;

        public WorkerConfiguration GetConfiguration() => configuration;

        public PluginSettingsSource GetPluginSettings() => pluginSettings;
    }

    /// <summary>
    /// The server's channels and its database server as a worker sees them.
    /// </summary>
    public class WorkerConfiguration
    {
        private readonly List<IIdentifiedItem> channels;
        private readonly DatabaseConfig database;

        public WorkerConfiguration(IEnumerable<IIdentifiedItem> channels, DatabaseConfig database)
        {
            this.channels = channels.ToList();
            this.database = database;
        }

        public IIdentifiedItem FindChannel(Guid id) => channels.FirstOrDefault(c => c.Id == id);

        public DatabaseConfig GetDatabaseConfig(ArchiveDatabaseType type) => database;
    }

    /// <summary>
    /// The plug-ins' general settings, by worker.
    /// </summary>
    public class PluginSettingsSource
    {
        private readonly Dictionary<Guid, object> general = new Dictionary<Guid, object>();

        public void SetGeneralPluginSettings(Guid id, object settings) => general[id] = settings;

        public object FindGeneralPluginSettings(Guid id) => general.TryGetValue(id, out var settings) ? settings : null;
    }

    public class WorkerHeader
    {
        public WorkerHeader(object configuration)
        {
            Configuration = configuration;
        }

        public object Configuration { get; }
    }

    public class WorkerData
    {
        public object ChannelSettings { get; set; }

        public object GeneralSettings { get; set; }
    }

    /// <summary>
    /// What a worker is started with on a channel.
    /// </summary>
    public class WorkerStartInfo
    {
        public WorkerStartInfo(PluginHost host, WorkerData workerData, GenerateEventDelegate events, WorkerBase.ServerRole role = WorkerBase.ServerRole.Server)
        {
            Host = host;
            WorkerData = workerData;
            Events = events;
            Role = role;
            Header = new WorkerHeader(workerData);
        }

        /// <summary>
        /// Where the worker's events go (the server's event flow).
        /// </summary>
        public GenerateEventDelegate Events { get; }

        public PluginHost Host { get; }

        public WorkerHeader Header { get; }

        public WorkerData WorkerData { get; }

        public WorkerBase.ServerRole Role { get; }
    }

    /// <summary>
    /// Base of a channel worker.
    /// </summary>
    public abstract class WorkerBase : ObjectSegmentatorService
    {
        /// <summary>
        /// A video server, or the platform that only relays the events of analytics servers.
        /// </summary>
        public enum ServerRole
        {
            Server = 0,
            Platform = 1
        }

        private ServerRole role;
        private Guid objectId;
        private WorkerStartInfo startInfo;

        /// <summary>
        /// Where the worker's events go (the server's event flow).
        /// </summary>
        public GenerateEventDelegate EventRaised;

        protected object Configuration { get; private set; }

        public abstract void StartChannel(Guid id, PluginHost host, WorkerStartInfo startInfo);

        public abstract object ProcessCommand(object command);

        public abstract object CheckRemoteDbConnection(params object[] parameters);

        protected void ApplyConfiguration(object configuration)
        {
            Configuration = configuration;
        }

        protected ServerRole GetServerRole() => role;

        protected void NotifyEvent(Gardalor.RealTimeFrameProviding.RawEvent rawEvent, bool alarm)
        {
            EventRaised?.Invoke(rawEvent, alarm);
        }

        // The server's function contract.
        public override TimeSpan GetCacheDuration() => TimeSpan.Zero;

        public override void Configure(Guid objectId, FunctionConfiguration configuration, BackgroundTaskContext context)
        {
            this.objectId = objectId;
            startInfo = context.ObjectSettings.Task as WorkerStartInfo
                ?? (context.Server == null ? null : ServerStartInfo(configuration.FunctionId, context.ObjectSettings.Task, context.Server));
        }

        /// <summary>
        /// The start info on the running server: its channels, database server and archive, the worker's general
        /// settings the server keeps, the channel's stored settings, and the server's event flow for the channel.
        /// </summary>
        private WorkerStartInfo ServerStartInfo(Guid workerId, object channelSettings, Gardalor.PluginHosting.ServerPluginContext server)
        {
            var system = server.Configuration;
            var general = system.FindGeneralPluginSettings(workerId);
            var pluginSettings = new PluginSettingsSource();
            pluginSettings.SetGeneralPluginSettings(workerId, general);
            var channels = system.GetCurrentServerChannels().Select(c => (IIdentifiedItem)new ServerChannelItem(c.Id, c.Name));
            var host = new PluginHost(new ChannelInfoSource(server.Archive), new WorkerConfiguration(channels, system.GetDatabaseConfig()), pluginSettings, system);
            var channelId = objectId;
            return new WorkerStartInfo(host, new WorkerData { ChannelSettings = channelSettings, GeneralSettings = general },
                (rawEvent, alarm) => server.RaiseEvent(channelId, rawEvent, alarm));
        }

        private class ServerChannelItem : IIdentifiedItem
        {
            public ServerChannelItem(Guid id, string name)
            {
                Id = id;
                Name = name;
            }

            public Guid Id { get; }

            public string Name { get; }
        }

        public override void Start(FunctionStartArgs args, DetectObjectsCallback delegateDetect, FrameDetectorSet frameDetectors)
        {
            if (startInfo == null)
                throw new InvalidOperationException("The worker of " + objectId + " has no start info");
            role = startInfo.Role;
            EventRaised = startInfo.Events;
            StartChannel(objectId, startInfo.Host, startInfo);
        }

        public override object HandleCommand(object command) => ProcessCommand(command);

        public override DetectorFilter ResolveFilter(Guid querySourceFunctionId, DetectorQuery queryDetector, DetectorFilter detector) => detector;
    }
}
