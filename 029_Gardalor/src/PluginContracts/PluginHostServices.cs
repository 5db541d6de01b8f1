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
        wYpV9WJE9FfpD6VSlJtZ Host { get; }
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
        private static readonly ConditionalWeakTable<wYpV9WJE9FfpD6VSlJtZ, Services> All = new ConditionalWeakTable<wYpV9WJE9FfpD6VSlJtZ, Services>();

        public static IFrameProcessor GetFrameProcessor(this wYpV9WJE9FfpD6VSlJtZ host) => Get(host);

        public static IStorageProvider GetStorageProvider(this wYpV9WJE9FfpD6VSlJtZ host) => Get(host);

        public static IEventRegistry GetEventRegistry(this wYpV9WJE9FfpD6VSlJtZ host) => Get(host);

        private static Services Get(wYpV9WJE9FfpD6VSlJtZ host) => All.GetValue(host, h => new Services(h));

        private sealed class Services : IFrameProcessor, IStorageProvider, IEventRegistry
        {
            private readonly Dictionary<string, IPluginStorage> _storages = new Dictionary<string, IPluginStorage>(StringComparer.OrdinalIgnoreCase);

            public Services(wYpV9WJE9FfpD6VSlJtZ host)
            {
                Host = host;
            }

            public wYpV9WJE9FfpD6VSlJtZ Host { get; }

            public IPluginStorage GetStorage(string name)
            {
                lock (_storages)
                {
                    if (!_storages.TryGetValue(name, out var storage))
                        _storages[name] = storage = new Storage(name);
                    return storage;
                }
            }

            public void RegisterEventType(Type eventType) => Host.HYv54fBohts(eventType);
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
