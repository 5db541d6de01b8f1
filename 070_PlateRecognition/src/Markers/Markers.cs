using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Gardalor.Common;
using PluginContracts;
using Newtonsoft.Json;

// Host-side types the plate plug-in's code names under "Markers".
namespace Markers
{
    /// <summary>
    /// Marks a plate event class as one of the plug-in's own event types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class EventMarkerAttribute : Attribute
    {
    }

    /// <summary>
    /// A named log of the plug-in; lines go to the host's log of that name.
    /// </summary>
    public interface ILogSink
    {
        void LogInfo(string message);
        void LogError(string message);
        void Error(string message);
        void Exception(Exception exception, string message);
        void TraceVerbose(string message);
        void TraceException(Exception exception, string message);
    }

    public class LogSink : ILogSink
    {
        private readonly PluginNamedLog _log;

        public LogSink(PluginNamedLog log)
        {
            _log = log;
        }

        public void LogInfo(string message) => _log.VeK570Na9GU(message);
        public void LogError(string message) => _log.JKJ57BlyxgT(message);
        public void Error(string message) => _log.JKJ57BlyxgT(message);
        public void Exception(Exception exception, string message) => _log.f9y57Vlv7Ml(exception, message);
        public void TraceVerbose(string message) => _log.Ycx57EqdO0J(message);
        public void TraceException(Exception exception, string message) => _log.f9y57Vlv7Ml(exception, message);
    }

    public class LogManager
    {
        private readonly PluginLogFactory _logs;

        public LogManager(PluginLogFactory logs)
        {
            _logs = logs;
        }

        public ILogSink GetLogger(string name) => new LogSink(_logs.GetLog(name));
    }

    /// <summary>
    /// Where the plug-in keeps its data (the AutoVPRS folder goes under it).
    /// </summary>
    public interface IPathProvider
    {
        string GetAppDataDirectory();
    }

    public class PathProvider : IPathProvider
    {
        private readonly string _baseDirectory;

        public PathProvider(string baseDirectory)
        {
            _baseDirectory = baseDirectory;
        }

        public string GetAppDataDirectory() => Path.Combine(_baseDirectory, "AppData");
    }

    /// <summary>
    /// The calls the plate plug-in's descriptor makes on its host.
    /// </summary>
    public static class PluginHostCalls
    {
        public static LogManager GetLogManager(this IPluginRegistrar host) => new LogManager(host.GetLogFactory());

        public static IPathProvider GetPathProvider(this IPluginRegistrar host) => new PathProvider(host.GetEnvironment().BaseDirectory);

        public static IPluginRegistrar GetHandle(this IPluginRegistrar host) => host;
    }

    /// <summary>
    /// The host handle the plug-in was given at start.
    /// </summary>
    public static class GlobalHandles
    {
        public static IPluginRegistrar Handle;
    }

    /// <summary>
    /// A plug-in's settings for one channel: the general part and the channel's own part.
    /// </summary>
    public class PluginSettingsResult
    {
        public object GeneralSettings { get; set; }

        public object ChannelSettings { get; set; }

        public object PluginSettings
        {
            get { return ChannelSettings; }
            set { ChannelSettings = value; }
        }
    }

    /// <summary>
    /// Reads plug-in settings from the system configuration (its pair: general settings first, channel settings second).
    /// </summary>
    public class PluginSettingsProvider
    {
        private readonly ISystemConfiguration _configuration;

        public PluginSettingsProvider(ISystemConfiguration configuration)
        {
            _configuration = configuration;
        }

        public PluginSettingsResult GetFullPluginSettingsForChannel(Guid pluginId, Guid channelId)
        {
            ContextPair pair = _configuration.GetFullPluginSettingsForChannel(pluginId, channelId);
            return new PluginSettingsResult { GeneralSettings = pair.First, ChannelSettings = pair.Second };
        }
    }

    public class ServiceHost
    {
        private readonly ISystemConfiguration _configuration;

        public ServiceHost(ISystemConfiguration configuration)
        {
            _configuration = configuration;
        }

        public PluginSettingsProvider GetSettingsProvider() => new PluginSettingsProvider(_configuration);
    }

    public class LegacyServiceHost : ServiceHost
    {
        public LegacyServiceHost(ISystemConfiguration configuration) : base(configuration)
        {
        }
    }

    /// <summary>
    /// The archive server as the export and the reports query it.
    /// </summary>
    public class ArchiveQueryClient
    {
        private readonly IArchiveService _archive;

        public ArchiveQueryClient(IArchiveService archive)
        {
            _archive = archive;
        }

        public FindSpecialEventsResult FindSpecialEvents(FindSpecialEventsRequest request) => _archive.FindSpecialEvents(request);

        public List<RawChannelInfo> GetChannels(Guid? channelId) => _archive.GetChannelInfos(channelId);
    }

    public class ArchiveEventRequest : FindSpecialEventsRequest
    {
        public ArchiveEventRequest(Gardalor.SelectedItemsStrict<Guid> selectedChannels, Guid selectedEventTypeId,
            Gardalor.SelectedItems<Gardalor.RealTimeFrameProviding.EventCategories> selectedCategories, DateTime? startTime,
            DateTime? finishTime, bool isSearchFromBegin, int offset, int limit, string comment,
            RawQueryOptions queryOptions, bool needOptionalFields = true, Gardalor.SelectedItemsStrict<Guid> selectedEventTypeIds = null)
            : base(selectedChannels, selectedEventTypeId, selectedCategories, startTime, finishTime, isSearchFromBegin, offset, limit,
                comment, queryOptions, needOptionalFields, selectedEventTypeIds)
        {
        }
    }

    /// <summary>
    /// JSON for the plug-in's REST settings.
    /// </summary>
    public class RestClient
    {
        public string Serialize(object value) => JsonConvert.SerializeObject(value);

        public T Deserialize<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}

namespace PluginTools
{
    public static class ArchiveEventQuery
    {
        public static Task<FindSpecialEventsResult> FindSpecialEventsAsync(Markers.ArchiveQueryClient client, FindSpecialEventsRequest request) =>
            Task.Run(() => client.FindSpecialEvents(request));
    }
}
