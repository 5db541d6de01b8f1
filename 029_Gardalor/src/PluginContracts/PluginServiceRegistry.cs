using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PluginContracts
{
    /// <summary>
    /// A named bag of host services a plug-in keeps from its Initialize call.
    /// </summary>
    public interface IHostServices
    {
        string Name { get; }

        /// <summary>
        /// The host the services came from.
        /// </summary>
        IPluginRegistrar Host { get; }
    }

    /// <summary>
    /// The host's service bags, one per name: asking twice for a name gives the same bag.
    /// </summary>
    public class PluginServiceRegistry
    {
        private readonly Dictionary<string, IHostServices> _services = new Dictionary<string, IHostServices>(StringComparer.OrdinalIgnoreCase);
        private readonly IPluginRegistrar _host;

        public PluginServiceRegistry(IPluginRegistrar host)
        {
            _host = host;
        }

        public IHostServices GetServices(string name)
        {
            lock (_services)
            {
                if (!_services.TryGetValue(name, out var services))
                    _services[name] = services = new HostServices(name, _host);
                return services;
            }
        }

        private class HostServices : IHostServices
        {
            public HostServices(string name, IPluginRegistrar host)
            {
                Name = name;
                Host = host;
            }

            public string Name { get; }

            public IPluginRegistrar Host { get; }
        }
    }

    public static class PluginServiceRegistryExtensions
    {
        private static readonly ConditionalWeakTable<IPluginRegistrar, PluginServiceRegistry> Registries = new ConditionalWeakTable<IPluginRegistrar, PluginServiceRegistry>();

        /// <summary>
        /// The service registry of a host (one per host).
        /// </summary>
        public static PluginServiceRegistry GetServiceRegistry(this IPluginRegistrar host)
        {
            return Registries.GetValue(host, h => new PluginServiceRegistry(h));
        }
    }
}
