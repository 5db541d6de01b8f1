using System;
using System.Collections.Generic;
using System.Reflection;
using Gardalor.Common;

namespace Gardalor.PluginHosting
{
    /// <summary>
    /// A plug-in the server has loaded, and what it registered. PluginType is the descriptor
    /// class; the server keys plug-in settings by Id.
    /// </summary>
    public class LoadedPlugin
    {
        public LoadedPlugin(Guid id, string name, string manufacturer, Type pluginType)
        {
            Id = id;
            Name = name;
            Manufacturer = manufacturer;
            PluginType = pluginType;
        }

        public Guid Id { get; }

        public string Name { get; }

        public string Manufacturer { get; }

        /// <summary>
        /// The descriptor class.
        /// </summary>
        public Type PluginType { get; }

        public Assembly Assembly => PluginType.Assembly;

        public List<Type> EventTypes { get; } = new List<Type>();

        public List<Type> AnalystTypes { get; } = new List<Type>();

        public Dictionary<Type, IEventConverter> EventConverters { get; } = new Dictionary<Type, IEventConverter>();

        public List<Type> VideoFilterTypes { get; } = new List<Type>();

        public List<Type> EventProcessorTypes { get; } = new List<Type>();

        public List<Type> FunctionTypes { get; } = new List<Type>();

        public List<object> RequestHandlers { get; } = new List<object>();

        public override string ToString()
        {
            return $"{Name} ({Id}, {Manufacturer}): {EventTypes.Count} event types, {AnalystTypes.Count} analysts, {VideoFilterTypes.Count} video filters, "
                   + $"{EventProcessorTypes.Count} event processors, {FunctionTypes.Count} functions, {RequestHandlers.Count} REST handlers";
        }
    }
}
