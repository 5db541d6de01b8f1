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
        // <gen>
        public Dictionary<Guid, object> Events { get; set; }
        public Dictionary<Guid, object> Analysts { get; set; }
        public object ConvertExternalChannel(SecChannel channel) { throw new NotImplementedException(); }
        public object EventDescriptions { get; set; }
        public object RealTimeEvents { get; set; }
        // </gen>
        public Dictionary<Guid, DeviceModelInfo> DeviceModels { get; } = new Dictionary<Guid, DeviceModelInfo>();

        /// <summary>Model ids by manufacturer id.</summary>
        public Dictionary<Guid, List<Guid>> Manufacturers { get; } = new Dictionary<Guid, List<Guid>>();

        /// <summary>Model names by model id.</summary>
        public Dictionary<Guid, string> Models { get; } = new Dictionary<Guid, string>();

        /// <summary>Manufacturer names by manufacturer id.</summary>
        public Dictionary<Guid, string> ManufacturerNames { get; } = new Dictionary<Guid, string>();

        public void AddModel(DeviceModelInfo model)
        {
            DeviceModels[model.Id] = model;
            Models[model.Id] = model.Name;
            List<Guid> models;
            if (!Manufacturers.TryGetValue(model.ManufacturerId, out models))
                Manufacturers[model.ManufacturerId] = models = new List<Guid>();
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
        // <gen>
        public void GetClockShiftStorage() { throw new NotImplementedException(); }
        // </gen>
    }
}
