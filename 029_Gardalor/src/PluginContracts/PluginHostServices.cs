using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PluginContracts
{
    /// <summary>
    /// The host's frame processing, as a plug-in sees it: the channels' frames go through it to the
    /// analysts the plug-in registered.
    /// </summary>
    public interface IFrameProcessor
    {
        IPluginRegistrar Host { get; }
    }

    /// <summary>
    /// A plug-in's named storage: values kept by key.
    /// </summary>
    public interface IPluginStorage
    {
        string Name { get; }
    }

    public interface IStorageProvider
    {
        IPluginStorage GetStorage(string name);
    }

    /// <summary>
    /// The host's registry of event types.
    /// </summary>
    public interface IEventRegistry
    {
        void RegisterEventType(Type eventType);
    }

    /// <summary>
    /// The host services plug-ins take in Initialize, one set per host.
    /// </summary>
    public static class PluginHostServices
    {
        private static readonly ConditionalWeakTable<IPluginRegistrar, Services> All = new ConditionalWeakTable<IPluginRegistrar, Services>();

        public static IFrameProcessor GetFrameProcessor(this IPluginRegistrar host) => Get(host);

        public static IStorageProvider GetStorageProvider(this IPluginRegistrar host) => Get(host);

        public static IEventRegistry GetEventRegistry(this IPluginRegistrar host) => Get(host);

        private static Services Get(IPluginRegistrar host) => All.GetValue(host, h => new Services(h));

        private sealed class Services : IFrameProcessor, IStorageProvider, IEventRegistry
        {
            private readonly Dictionary<string, IPluginStorage> _storages = new Dictionary<string, IPluginStorage>(StringComparer.OrdinalIgnoreCase);

            public Services(IPluginRegistrar host)
            {
                Host = host;
            }

            public IPluginRegistrar Host { get; }

            public IPluginStorage GetStorage(string name)
            {
                lock (_storages)
                {
                    if (!_storages.TryGetValue(name, out var storage))
                        _storages[name] = storage = new Storage(name);
                    return storage;
                }
            }

            public void RegisterEventType(Type eventType) => Host.RegisterEventType(eventType);
        }

        private sealed class Storage : IPluginStorage
        {
            public Storage(string name)
            {
                Name = name;
            }

            public string Name { get; }
        }
    }
}
