using System;
using System.Globalization;
using DorraTro;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;
using AccessEvent = DorraTro.Client.EventMessage;

namespace PluginHost
{
    /// <summary>
    /// The event processor's log.
    /// </summary>
    internal interface ILogger
    {
        void Error(string message);

        void Error(Exception exception, string message);

        void Debug(string message);

        void Debug(Exception exception, string message);
    }

    /// <summary>
    /// The host's named log behind ILogger.
    /// </summary>
    internal class HostLogger : ILogger
    {
        private readonly PluginNamedLog _log;

        public HostLogger(PluginNamedLog log)
        {
            _log = log;
        }

        public void Error(string message) => _log.JKJ57BlyxgT(message);

        public void Error(Exception exception, string message) => _log.f9y57Vlv7Ml(exception, message);

        public void Debug(string message) => _log.Ycx57EqdO0J(message);

        public void Debug(Exception exception, string message) => _log.Ycx57EqdO0J(message + ": " + exception.Message);
    }

    internal static class HostLogs
    {
        public static ILogger GetLogger(this PluginLogFactory logs, string name) => new HostLogger(logs.GetLog(name));
    }

    /// <summary>
    /// The localisation key of a plug-in's or processor's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal class LocalizationKeyAttribute : Attribute
    {
        public LocalizationKeyAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    /// <summary>
    /// Marks a processor whose work the server logs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal class LoggableAttribute : Attribute
    {
    }

    partial class DeviceIdSelector
    {
        /// <summary>
        /// The server event of a DorraTro access event.
        /// </summary>
        public RawEvent ReadRawEvent(AccessEvent value)
        {
            var rawEvent = new DorraTroRawEvent
            {
                EventTypeCode = value.EventType,
                EventTypeDescription = value.EventTypeName,
                EventTypeNumberCode = value.EventCode,
                EventCategoryName = value.Category,
                EventSubCategoryName = value.SubCategory,
                DeviceId = value.DeviceId,
                DeviceName = value.DeviceName,
                DeviceResourceName = value.ResourceName,
                ExitZoneName = value.ExitZone,
                EnterZoneName = value.EnterZone,
                UserId = value.UserId,
                UserFullName = value.UserName,
                UserCredential = value.Credential,
                ExternalEventId = value.Id,
                Car = value.Car,
                EventReceiveTimeUtc = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
            };
            rawEvent.EventTime = value.CJ4AiwnQvH7();
            return rawEvent;
        }
    }
}

// Namespaces the processor's files name; nothing in them is used here.
namespace Gardalor.EventRegulations { }
namespace Gardalor.Logging { }
namespace Gardalor.ObjectModel { }
namespace Gardalor.Security { }
namespace Gardalor.Tools { }
namespace Gardalor.Expressions_ { }
namespace Gardalor.Service_ { }
namespace Gardalor.Rbac { }
namespace Gardalor.ActionLogging { }
namespace Gardalor.Localization { }
