using System;
using System.Collections.Concurrent;
using System.Linq;
using Gardalor.Action_;

namespace ServerCore
{
    /// <summary>
    /// Gives an action the server services it takes: each public settable property whose type the locator
    /// holds a service of, and that is not set yet, gets that service.
    /// </summary>
    public class ActionInjector
    {
        private readonly ConcurrentDictionary<Type, object> _services;

        public ActionInjector(ConcurrentDictionary<Type, object> services)
        {
            _services = services;
        }

        public void Inject(IAction action)
        {
            foreach (var property in action.GetType().GetProperties().Where(p => p.CanWrite && p.GetSetMethod() != null))
                if (_services.TryGetValue(property.PropertyType, out var service) && property.GetValue(action) == null)
                    property.SetValue(action, service);
        }
    }

    /// <summary>The services actions get (ActionInjector), registered by the server part that owns them.</summary>
    public static class ServiceLocator
    {
        private static readonly ConcurrentDictionary<Type, object> Services = new ConcurrentDictionary<Type, object>();

        public static void Register<T>(T service) where T : class => Services[typeof(T)] = service;

        public static ActionInjector GetActionInjector() => new ActionInjector(Services);
    }

    /// <summary>The host of the actions the request layer runs: per channel (Guid.Empty: none), keeping their objects.</summary>
    public static class ActionHostFactory
    {
        public static IActionHost Create(Guid channelId) => new ActionHost(channelId);

        private class ActionHost : IActionHost
        {
            private readonly Guid _channelId;
            private readonly ConcurrentDictionary<Guid, object> _objects = new ConcurrentDictionary<Guid, object>();

            public ActionHost(Guid channelId)
            {
                _channelId = channelId;
            }

            public Gardalor.Archiving.RawChannelInfo GetChannelInfo() => _channelId == Guid.Empty ? null : new Gardalor.Archiving.RawChannelInfo(_channelId, string.Empty, string.Empty);

            public void SaveObject(Guid id, object obj) => _objects[id] = obj;

            public object GetObject(Guid id) => _objects.TryGetValue(id, out var obj) ? obj : null;

            /// <summary>The request layer reaches no plug-in from an action: no channel answers.</summary>
            public System.Collections.Generic.Dictionary<Guid, object> SendCommandToPlugin(Guid pluginId, System.Collections.Generic.List<Guid> channelsIds, object command) =>
                new System.Collections.Generic.Dictionary<Guid, object>();
        }
    }
}
