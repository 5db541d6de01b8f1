using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using CommonTools.Algorithms.Tracking;
using PluginContracts;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.RealTimeFrameProviding;

// Types the tracking parts 027, 049, 051 and 052 share: the tracking model's marker, commands, track events and log.

/// <summary>
/// Marker the tracking model's serializable types carry.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public class IsZkAttribute : Attribute
{
}

namespace Gardalor.Analysis.TrackerNS
{
    // ChannelSettingsBase, ObjectClasses, AlertSettings and ChannelSettings: one copy in 029 (Analysis/TrackerNS), shared with 010.

    /// <summary>
    /// Commands a client sends to a tracking module.
    /// </summary>
    public enum CommandType
    {
        GetGeneralSettings,
        GetChannelSettings
    }
}

namespace Tracking.Common.Events
{
    /// <summary>
    /// One tracked element (object box on a trajectory) sent to clients.
    /// </summary>
    [Serializable]
    [EventSource("86C4DA90-11F3-4EF6-9420-8EAEB1D565A0")]
    [IsZkAttribute]
    public class TrackElementEvent : RawEvent
    {
        public Guid TrajectoryId;
        public ushort XLib;
        public ushort YLib;
        public ushort WLib;
        public ushort HLib;
    }

    /// <summary>
    /// A tracked element with its detection class.
    /// </summary>
    [Serializable]
    [EventSource("86C4DA90-11F3-4EF6-9420-8EAEB1D565A0")]
    [IsZkAttribute]
    public class TrackElementExEvent : TrackElementEvent
    {
        public DetectionClasses DetectionClass;
        public int DetectionSubClass;
    }

    /// <summary>
    /// An alert zone fired for an object on a trajectory.
    /// </summary>
    [Serializable]
    [EventSource("86C4DA90-11F3-4EF6-9420-8EAEB1D565A0")]
    [DistributeEventOnArchiveServer(true, false)]
    [IsZkAttribute]
    public class TrackAlertEvent : RawEvent
    {
        public Guid AlertID;
        public Guid TrajectoryId;
        public Guid AlertZoneID;
        public AlertZone AlertSettings;
        public AlertZoneType AlertType;
        public long AlertTime;
        public DetectionClasses DetectionClass;
        public int DetectionSubClass;
        public ushort XLib;
        public ushort YLib;
        public ushort WLib;
        public ushort HLib;
    }

    /// <summary>
    /// A zone alert that is kept in the archive with its picture.
    /// </summary>
    [Serializable]
    [EventSource("86C4DA90-11F3-4EF6-9420-8EAEB1D565A0")]
    [DistributeEventOnArchiveServer(true, false)]
    [IsZkAttribute]
    public class TrackAlertSaveableEvent : TrackAlertEvent
    {
    }
}

namespace Tracking.Runtime
{
    /// <summary>
    /// Log the tracking code writes to (ModuleHost.GetLogger(), LogFacade.backend).
    /// </summary>
    public interface ILogBackend
    {
        void Error(Exception exception, string message);
        void Error(string message);
        void Info(string message);
        void Exception(Exception exception, string message);
    }

    /// <summary>
    /// The host's named log (host.GetLogFactory()) as the tracking code's log: lines go to Trace under its name.
    /// </summary>
    public class HostLogBackend : ILogBackend
    {
        private readonly PluginNamedLog _log;

        public HostLogBackend(PluginNamedLog log)
        {
            _log = log;
        }

        public void Error(Exception exception, string message) => Trace.TraceError("{0}: {1} {2}", _log.Name, message, exception);
        public void Error(string message) => Trace.TraceError("{0}: {1}", _log.Name, message);
        public void Info(string message) => Trace.TraceInformation("{0}: {1}", _log.Name, message);
        public void Exception(Exception exception, string message) => Trace.TraceError("{0}: {1} {2}", _log.Name, message, exception);
    }

    public class PluginLogManager
    {
        private readonly PluginLogFactory _factory;

        public PluginLogManager(PluginLogFactory factory)
        {
            _factory = factory;
        }

        public ILogBackend GetLogger(string name) => new HostLogBackend(_factory.GetLog(name));
    }

    /// <summary>
    /// What the module asks of its Initialize argument, on the 029 plug-in host.
    /// </summary>
    public static class PluginContextExtensions
    {
        public static IPluginRegistrar GetHost(this IPluginRegistrar context) => context;

        public static PluginLogManager GetLogManager(this IPluginRegistrar context) => new PluginLogManager(context.GetLogFactory());

        public static PluginServiceRegistry GetServices(this IPluginRegistrar context) => context.GetServiceRegistry();
    }
}
