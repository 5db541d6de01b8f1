/*
 * Declares the contracts an action plugs into. An action is initialized with a host, and through
 * it reads the channel's info, stores and fetches objects by Guid, and sends a command to a plugin
 * for a list of channels, getting a dictionary keyed by Guid back.
 */
using System;
using System.Collections.Generic;

namespace Gardalor.Action_
{
    public enum ActionTarget
    {
        Server = 0,
        Client = 1
    }

    /// <summary>
    /// Callback that passes a raw event on, with a flag for whether an alarm is raised as well.
    /// </summary>
    public delegate void GenerateEventDelegate(Gardalor.RealTimeFrameProviding.RawEvent externalEvent, bool generateAlarm);

    public interface IAction
    {
        void Initialize(IActionHost host);

        bool IsConfigurated { get; }

        string Description { get; }

        bool IsChannelIndependent { get; }
    }

    public interface IActionHost
    {
        Gardalor.Archiving.RawChannelInfo GetChannelInfo();

        void SaveObject(Guid id, object obj);

        object GetObject(Guid id);

        Dictionary<Guid, object> SendCommandToPlugin(Guid pluginId, List<Guid> channelsIds, object command);
    }

    public interface IActivityMonitoringPluginSettings
    {
        List<Guid> MonitoringZoneIds { get; }
    }

    public interface IActivityMonitoringScheduledReportSettings : Gardalor.ScheduledReports.IScheduledReportSettings, IEquatable<Gardalor.ScheduledReports.IScheduledReportSettings>
    {
        List<Guid> ZoneIds { get; set; }
    }
}
