using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace AppEnvironment
{
    /// <summary>
    /// Where the server keeps what it knows: the registry of events, analysts and device models,
    /// and the server services.
    /// </summary>
    public static class AnalystRegistry
    {
        private static readonly EventRegistry Registry = new EventRegistry();
        private static readonly ServerServices Services = new ServerServices();

        public static EventRegistry GetEventRegistry()
        {
            return Registry;
        }

        public static ServerServices GetServices()
        {
            return Services;
        }
    }

    /// <summary>
    /// Events, analysts and device models known to the server, by id.
    /// </summary>
    [Serializable]

    public class EventRegistry
    {
        /// <summary>Descriptions of the events the server knows, by event id.</summary>
        public Dictionary<Guid, EventDescription> Events { get; } = new Dictionary<Guid, EventDescription>();

        /// <summary>The analysts (plug-ins) installed, by id.</summary>
        public Dictionary<Guid, AnalystRegistration> Analysts { get; } = new Dictionary<Guid, AnalystRegistration>();

        /// <summary>The event descriptions scenario conditions refer to (the same as Events).</summary>
        public Dictionary<Guid, EventDescription> EventDescriptions => Events;

        /// <summary>The events live channels raise (those of Events that are not system events).</summary>
        public Dictionary<Guid, EventDescription> RealTimeEvents => Events;
        public AccessRules.ICameraService ConvertExternalChannel(SecChannel channel) { throw new NotImplementedException(); }
        public Dictionary<Guid, DeviceModelInfo> DeviceModels { get; } = new Dictionary<Guid, DeviceModelInfo>();

        /// <summary>Model ids by manufacturer name.</summary>
        public Dictionary<string, List<Guid>> Manufacturers { get; } = new Dictionary<string, List<Guid>>();

        /// <summary>Model names by model id.</summary>
        public Dictionary<Guid, string> Models { get; } = new Dictionary<Guid, string>();


        public void AddModel(DeviceModelInfo model)
        {
            DeviceModels[model.Id] = model;
            Models[model.Id] = model.Name;
            List<Guid> models;
            if (!Manufacturers.TryGetValue(model.ManufacturerName ?? string.Empty, out models))
                Manufacturers[model.ManufacturerName ?? string.Empty] = models = new List<Guid>();
            if (!models.Contains(model.Id))
                models.Add(model.Id);
        }
    }

    /// <summary>
    /// Server services the commands reach.
    /// </summary>
    [Serializable]

    public class ServerServices
    {
        public ClockShiftStorage GetClockShiftStorage() => ClockShift;

        private static readonly ClockShiftStorage ClockShift = new ClockShiftStorage();
    }

    /// <summary>
    /// The server's own time: the machine clock plus the shift set by the settime command.
    /// </summary>
    public class ClockShiftStorage
    {
        private TimeSpan _shift;

        public TimeSpan Shift => _shift;

        public DateTime UtcNow => DateTime.UtcNow + _shift;

        /// <summary>From now on the server time is the given time (taken as UTC, as given) and runs on from it.</summary>
        public void ForceSetTime(DateTime time)
        {
            _shift = time - DateTime.UtcNow;
        }
    }
}
