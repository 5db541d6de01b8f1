using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using AppServices;
using DeviceTreeModels;
using DorraTro.Settings.GeneralSettings;
using FrameProviding;
using PluginContracts;
using Localization;
using Newtonsoft.Json;

namespace DorraTro.Client
{
    /// <summary>
    /// Opens sessions on the DorraTro server of the general settings: logs in and gives the REST client of the
    /// session.
    /// </summary>
    public class DorraTroClient
    {
        private readonly DorraTroGeneralSettings _settings;

        public DorraTroClient(DorraTroGeneralSettings settings)
        {
            _settings = settings;
        }

        public async Task<RestClient> StartSessionAsync(CancellationToken cancellationToken)
        {
            var token = await LoginSession.FromSettings(_settings).LoginAsync(cancellationToken);
            return new RestClient(_settings.BaseHttpUrl, token);
        }
    }

    /// <summary>
    /// An access event as the DorraTro event system gives it (api/eventsystem).
    /// </summary>
    public class EventMessage : IEventDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Server local time, "yyyy-MM-dd HH:mm:ss".
        /// </summary>
        [JsonProperty("datetime")]
        public string DateTime { get; set; }

        [JsonProperty("event_type")]
        public int EventType { get; set; }

        [JsonProperty("event_type_name")]
        public string EventTypeName { get; set; }

        [JsonProperty("event_code")]
        public int EventCode { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("sub_category")]
        public string SubCategory { get; set; }

        [JsonProperty("device_id")]
        public string DeviceId { get; set; }

        [JsonProperty("device_name")]
        public string DeviceName { get; set; }

        [JsonProperty("resource_name")]
        public string ResourceName { get; set; }

        [JsonProperty("exit_zone")]
        public string ExitZone { get; set; }

        [JsonProperty("enter_zone")]
        public string EnterZone { get; set; }

        [JsonProperty("user_id")]
        public string UserId { get; set; }

        [JsonProperty("user_name")]
        public string UserName { get; set; }

        [JsonProperty("credential")]
        public string Credential { get; set; }

        [JsonProperty("car")]
        public string Car { get; set; }

        public string GetEventId() => Id;

        public System.DateTime GetTimestamp() => CJ4AiwnQvH7();

        // The event's time, in UTC.
        public System.DateTime CJ4AiwnQvH7() =>
            System.DateTime.ParseExact(DateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal);
    }

    /// <summary>
    /// Reads a list from a route of the session: GET path?parameters (JSON array, or a grid page's rows).
    /// </summary>
    public class RestEventFeed
    {
        private readonly IRestClient _client;

        public RestEventFeed(IRestClient client)
        {
            _client = client;
        }

        public async Task<List<T>> GetListAsync<T>(string path, Dictionary<string, string> parameters, CancellationToken cancellationToken)
        {
            var query = new List<string>();
            foreach (var parameter in parameters)
                query.Add(Uri.EscapeDataString(parameter.Key) + "=" + Uri.EscapeDataString(parameter.Value));
            var text = await _client.GetStringAsync(path + "?" + string.Join("&", query), cancellationToken);
            return text.TrimStart().StartsWith("[")
                ? JsonConvert.DeserializeObject<List<T>>(text)
                : JsonConvert.DeserializeObject<GridResponse<T>>(text).Rows ?? new List<T>();
        }
    }

    public interface ITreeNode
    {
        string ResolveLinkedId();
    }

    public interface IMonitorable
    {
        ExternalSystems.Common.Events.MonitoringObject ToMonitoringObject();
    }
}

namespace DeviceTreeModels
{
    public interface IRestClient
    {
        Task<string> GetStringAsync(string path, CancellationToken cancellationToken);
    }

    /// <summary>
    /// The DorraTro code's log.
    /// </summary>
    public interface IPluginLogger
    {
        void LogTimestamped(string message);

        void LogMessage(string message);

        void LogExceptionTimestamped(Exception exception, string info);

        void LogPlain(string message);

        void LogExceptionInfo(Exception exception, string info);

        void LogExceptionDetail(Exception exception, string info);

        string GetLogPrefix();
    }

    /// <summary>
    /// The other forms the DorraTro client writes to its log under.
    /// </summary>
    public static class PluginLoggerCalls
    {
        public static void LogInformation(this IPluginLogger logger, string message) => logger.LogMessage(message);

        public static void VeK570Na9GU(this IPluginLogger logger, string message) => logger.LogMessage(message);

        public static void f9y57Vlv7Ml(this IPluginLogger logger, Exception exception, string message) => logger.LogExceptionDetail(exception, message);
    }

    /// <summary>
    /// The host's named log behind IPluginLogger.
    /// </summary>
    internal class HostPluginLogger : IPluginLogger
    {
        private readonly PluginNamedLog _log;

        public HostPluginLogger(PluginNamedLog log)
        {
            _log = log;
        }

        public void LogTimestamped(string message) => _log.VeK570Na9GU(message);

        public void LogMessage(string message) => _log.VeK570Na9GU(message);

        public void LogExceptionTimestamped(Exception exception, string info) => _log.f9y57Vlv7Ml(exception, info);

        public void LogPlain(string message) => _log.VeK570Na9GU(message);

        public void LogExceptionInfo(Exception exception, string info) => _log.Ntt57u78P7q(exception, info);

        public void LogExceptionDetail(Exception exception, string info) => _log.f9y57Vlv7Ml(exception, info);

        public string GetLogPrefix() => _log.Name;
    }

    /// <summary>
    /// The host as the DorraTro plug-in takes it in Initialize.
    /// </summary>
    public class PluginContext
    {
        private readonly IPluginRegistrar _host;

        public PluginContext(IPluginRegistrar host)
        {
            _host = host;
            LoggerFactory = new PluginLoggerFactory(host.GetLogFactory());
            HostServices = new HostServices(host);
        }

        public PluginLoggerFactory LoggerFactory { get; }

        public HostServices HostServices { get; }

        public void RegisterEvent(Type eventType) => _host.RegisterEventType(eventType);
    }

    public class PluginLoggerFactory
    {
        private readonly PluginLogFactory _logs;

        public PluginLoggerFactory(PluginLogFactory logs)
        {
            _logs = logs;
        }

        public IPluginLogger Create(string name) => new HostPluginLogger(_logs.GetLog(name));
    }

    /// <summary>
    /// The host services the DorraTro plug-in keeps: its settings reader.
    /// </summary>
    public class HostServices
    {
        public HostServices(IPluginRegistrar host)
        {
            SettingsReader = host.GetTextSettingsReader();
        }

        public TextSettingsReader SettingsReader { get; }
    }

    /// <summary>
    /// The localisation key of the plug-in's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal class DescriptionAttribute : Attribute
    {
        public DescriptionAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    public class RequestException : Exception
    {
        public RequestException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class ApiException : Exception
    {
        public ApiException(string message)
            : base(message)
        {
        }
    }

    public class UnauthorizedException : Exception
    {
        public UnauthorizedException(string message)
            : base(message)
        {
        }
    }
}

namespace DorraTro
{
    /// <summary>
    /// Marks the DorraTro events, event types and settings for the server.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum, Inherited = false)]
    internal class EventTypeMarkerAttribute : Attribute
    {
    }

    internal static class EnumDescriptions
    {
        /// <summary>
        /// An enum value's text: its Description key, from 008.
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = field == null ? null : (System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute));
            return description == null ? value.ToString() : LocalizationStore.GetInstance().GetString(description.Description);
        }
    }
}

namespace Sollalix.ExternalSystems.Core
{
    /// <summary>
    /// The field labels of the DorraTro event, from 008.
    /// </summary>
    internal static class EventFieldNames
    {
        private static string Text(string key) => LocalizationStore.GetInstance().GetString("Plugins.Integration.DorraTro.Events." + key);

        public static string EventType => Text("EventName");
        public static string EventSubType => Text("EventTypeCode");
        public static string DeviceName => Text("DeviceName");
        public static string Employee => Text("UserFullName");
        public static string AccessCard => Text("UserCredential");
        public static string EventCode => Text("EventTypeNumberCode");
        public static string ExitZoneName => Text("ExitZoneName");
        public static string EnterZoneName => Text("EnterZoneName");
        public static string Resource => Text("DeviceResourceName");
        public static string Car => Text("Car");
        public static string Category => Text("EventCategoryName");
        public static string SubCategory => Text("EventSubCategoryName");
    }
}
