using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Common;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Action_;

// The analytics task host's contract (017's face module calls it; the
// server's analyst kind for tasks names it): the task base class (identity, the
// role of the server it runs on, the events it raises), what the host hands it at start (the
// server's database and archive, the channels' settings) and the frames it feeds it.
namespace ArchiveQueries
{
    /// <summary>
    /// Marks a class the analytics server runs as a task on its channels.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class RemoteTaskModuleAttribute : Attribute
    {
    }

    /// <summary>
    /// A task the analytics server runs on one channel: started with the channel's settings, fed
    /// the channel's frames, sent commands; the events it raises go to the host's handler.
    /// </summary>
    public abstract class RemoteTaskBase : IDisposable
    {
        /// <summary>
        /// The role of the server a task runs on: the main server keeps the face database, a
        /// worker only finds faces and forwards them, a self-test runs without the engine.
        /// </summary>
        public enum ServerRole
        {
            Main = 0,
            Worker = 1,
            SelfTest = 2
        }

        /// <summary>
        /// The databases a task may ask the host for.
        /// </summary>
        public enum ArchiveDatabaseType
        {
            Events = 0,
            Face = 1
        }

        private ServerRole _role;

        public Guid Id { get; protected set; }

        /// <summary>
        /// Set by the host before the start: receives each event the task raises.
        /// </summary>
        public GenerateEventDelegate EventRaised { get; set; }

        public ServerRole GetServerRole() => _role;

        public void SetServerRole(ServerRole role) => _role = role;

        protected void OnRawEvent(RawEvent rawEvent, bool generateAlarm)
        {
            EventRaised?.Invoke(rawEvent, generateAlarm);
        }

        public abstract PluginSettings ProcessChannelUpdate(Guid channelId, MacroscopChannel channel, PluginSettings settings);

        public abstract void StartModule(Guid channelId, EngineOptions options, MacroscopChannelTaskSettings settings);

        public abstract void ProcessFrame(FaceTemplate frame, FrameInfo frameInfo, TaskContext data);

        public abstract object ExecuteCommand(object command);

        /// <summary>
        /// Boxed bool?: true when the task's licence is in force; the host starts no unlicensed task.
        /// </summary>
        public abstract object IsLicensed();

        public abstract void Dispose();
    }

    /// <summary>
    /// A channel as the host passes it with a settings change.
    /// </summary>
    public class MacroscopChannel
    {
        public Guid Id { get; set; }
    }

    public class TaskGeneralSettings
    {
        public Guid TaskId { get; set; }
    }

    /// <summary>
    /// A task's settings on its channel: the task's identity and the plug-in's settings.
    /// </summary>
    public class MacroscopChannelTaskSettings
    {
        public TaskGeneralSettings General { get; set; } = new TaskGeneralSettings();

        public PluginSettings ModuleSettings { get; set; } = new PluginSettings();
    }

    /// <summary>
    /// What the host gives a task at its start: the server's configuration, its archive and the
    /// channels' thermal sensors.
    /// </summary>
    public class EngineOptions
    {
        private readonly ServerConfiguration _config;
        private readonly IArchiveService _archive;
        private readonly RemoteChannelInformation _channelInformation;

        public EngineOptions(ServerConfiguration config, IArchiveService archive, RemoteChannelInformation channelInformation)
        {
            _config = config;
            _archive = archive;
            _channelInformation = channelInformation;
        }

        public ServerConfiguration GetConfig() => _config;

        public IArchiveService GetArchiveDatabase() => _archive;

        public RemoteChannelInformation GetRemoteChannelInformation() => _channelInformation;
    }

    /// <summary>
    /// The server's channels and its database servers.
    /// </summary>
    public class ServerConfiguration
    {
        private readonly Dictionary<RemoteTaskBase.ArchiveDatabaseType, DatabaseConfig> _databases = new Dictionary<RemoteTaskBase.ArchiveDatabaseType, DatabaseConfig>();
        private readonly List<ICameraSettings> _channels = new List<ICameraSettings>();

        public void SetDatabaseConfig(RemoteTaskBase.ArchiveDatabaseType type, DatabaseConfig config) => _databases[type] = config;

        public void AddChannel(ICameraSettings channel) => _channels.Add(channel);

        public DatabaseConfig GetDatabaseConfig(RemoteTaskBase.ArchiveDatabaseType type) => _databases.TryGetValue(type, out var c) ? c : null;

        public ICameraSettings FindChannel(Guid channelId) => _channels.FirstOrDefault(c => c.Id == channelId);
    }

    public class RemoteChannelInformation
    {
        private readonly ChannelInformation _info = new ChannelInformation();

        public ChannelInformation GetChannelInfo() => _info;
    }

    /// <summary>
    /// The channels' thermal sensors, by channel.
    /// </summary>
    public class ChannelInformation
    {
        private readonly Dictionary<Guid, TemperatureSensor> _sensors = new Dictionary<Guid, TemperatureSensor>();

        public void SetSensor(Guid channelId, TemperatureSensor sensor) => _sensors[channelId] = sensor;

        public TemperatureSensor FindTimeZoneById(Guid channelId) => _sensors.TryGetValue(channelId, out var s) ? s : null;
    }

    /// <summary>
    /// A thermal camera's reading of a place in its frame at a time, °C.
    /// </summary>
    public abstract class TemperatureSensor
    {
        public abstract double GetTemperature(DateTime timeUtc, System.Windows.Rect place);
    }

    /// <summary>
    /// A frame of the channel as the task gets it: 24-bit pixels, row by row.
    /// </summary>
    public class FaceTemplate
    {
        public FaceTemplate(int width, int height, byte[] data, DateTime time, int frameType, int stride)
        {
            Width = width;
            Height = height;
            Data = data;
            Time = time;
            FrameType = frameType;
            Stride = stride;
        }

        public int Width { get; }

        public int Height { get; }

        public byte[] Data { get; }

        public DateTime Time { get; }

        public int FrameType { get; }

        public int Stride { get; }

        public DateTime GetTimestamp() => Time;
    }

    public class FrameInfo
    {
    }

    public class TaskContext
    {
    }

    /// <summary>
    /// A plug-in's settings on a channel: general and per channel.
    /// </summary>
    public class PluginSettings
    {
        public object GeneralSettings { get; set; }

        public object ChannelSettings { get; set; }
    }
}
