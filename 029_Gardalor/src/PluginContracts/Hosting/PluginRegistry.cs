using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PluginContracts;
using Gardalor.Common;
using Localization;

namespace Gardalor.PluginHosting
{
    /// <summary>
    /// The host the server hands to each plug-in's Initialize. It keeps what the plug-ins register,
    /// by plug-in, for the event flow, the request layer and the clients.
    /// </summary>
    public class PluginRegistry : IPluginRegistrar
    {
        private readonly Dictionary<Guid, LoadedPlugin> _plugins = new Dictionary<Guid, LoadedPlugin>();
        private readonly ILocalizationService _localization;
        private LoadedPlugin _initializing;

        public PluginRegistry(ILocalizationService localization)
        {
            _localization = localization;
        }

        public IReadOnlyDictionary<Guid, LoadedPlugin> Plugins => _plugins;

        public IEnumerable<Type> EventTypes => _plugins.Values.SelectMany(p => p.EventTypes);

        public IEnumerable<Type> AnalystTypes => _plugins.Values.SelectMany(p => p.AnalystTypes);

        public IEnumerable<Type> VideoFilterTypes => _plugins.Values.SelectMany(p => p.VideoFilterTypes);

        public IEnumerable<Type> EventProcessorTypes => _plugins.Values.SelectMany(p => p.EventProcessorTypes);

        public IEnumerable<Type> FunctionTypes => _plugins.Values.SelectMany(p => p.FunctionTypes);

        public IEnumerable<object> RequestHandlers => _plugins.Values.SelectMany(p => p.RequestHandlers);

        /// <summary>
        /// Calls the descriptor's Initialize with this host; what it registers is kept under it.
        /// A plug-in whose Id is already loaded is not initialised again.
        /// </summary>
        public LoadedPlugin Add(IPluginDescriptor descriptor)
        {
            if (_plugins.ContainsKey(descriptor.Id))
                throw new InvalidOperationException($"Plug-in {descriptor.Id} is already loaded");
            var plugin = new LoadedPlugin(descriptor.Id, descriptor.Name, descriptor.Manufacturer, descriptor.GetType());
            _initializing = plugin;
            try
            {
                descriptor.Initialize(this);
            }
            finally
            {
                _initializing = null;
            }
            _plugins.Add(plugin.Id, plugin);
            return plugin;
        }

        /// <summary>
        /// The registered type whose Guid attribute is the given id.
        /// </summary>
        public Type FindType(IEnumerable<Type> types, Guid id)
        {
            return types.FirstOrDefault(t => t.IsDefined(typeof(GuidAttribute), false) && t.GUID == id);
        }

        public void RegisterEventType(Type eventType)
        {
            Current.EventTypes.Add(eventType);
        }

        public void RegisterAnalystType(Type analystType)
        {
            Current.AnalystTypes.Add(analystType);
        }

        /// <summary>
        /// The converter registered for an event's type, or null.
        /// </summary>
        public IEventConverter FindEventConverter(Type eventType)
        {
            return _plugins.Values.Select(p => p.EventConverters.TryGetValue(eventType, out var c) ? c : null).FirstOrDefault(c => c != null);
        }

        public void RegisterEventConverter(Type eventType, IEventConverter converter)
        {
            Current.EventConverters[eventType] = converter;
        }

        public void RegisterVideoFilterType(Type videoFilterType)
        {
            Current.VideoFilterTypes.Add(videoFilterType);
        }

        public void RegisterEventProcessorType(Type eventProcessorType)
        {
            Current.EventProcessorTypes.Add(eventProcessorType);
        }

        public void RegisterFunction(Type functionType)
        {
            Current.FunctionTypes.Add(functionType);
        }

        public void RegisterRequestHandler(object handler)
        {
            Current.RequestHandlers.Add(handler);
        }

        public ILocalizationService GetLocalizationService() => _localization;

        /// <summary>
        /// Registrations are taken only while a plug-in is being initialised.
        /// </summary>
        private LoadedPlugin Current
        {
            get
            {
                if (_initializing == null)
                    throw new InvalidOperationException("Registrations are taken only during a plug-in's Initialize");
                return _initializing;
            }
        }
    }
}
