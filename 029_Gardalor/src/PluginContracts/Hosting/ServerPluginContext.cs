using System;
using System.Runtime.CompilerServices;
using PluginContracts;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.PluginHosting
{
    /// <summary>
    /// The running server as its plug-ins see it, set by the server per plug-in host once it has read its
    /// configuration: the system configuration (channels, the plug-ins' stored settings, database server), where a
    /// channel's plug-in events go, and the command path to the plug-in modules running on a channel.
    /// </summary>
    public class ServerPluginContext
    {
        private static readonly ConditionalWeakTable<IPluginRegistrar, ServerPluginContext> All = new ConditionalWeakTable<IPluginRegistrar, ServerPluginContext>();
        private readonly Action<Guid, RawEvent, bool> _raiseEvent;
        private readonly Func<Guid, Guid, object, object> _sendCommand;

        public ServerPluginContext(ISystemConfiguration configuration, Action<Guid, RawEvent, bool> raiseEvent, Func<Guid, Guid, object, object> sendCommand)
        {
            Configuration = configuration;
            _raiseEvent = raiseEvent;
            _sendCommand = sendCommand;
        }

        public ISystemConfiguration Configuration { get; }

        /// <summary>The server's archive, where the server offers it to plug-ins (null where it does not).</summary>
        public IArchiveService Archive { get; set; }

        /// <summary>Hands a plug-in event of the channel to the server's event flow.</summary>
        public void RaiseEvent(Guid channelId, RawEvent rawEvent, bool alarm) => _raiseEvent?.Invoke(channelId, rawEvent, alarm);

        /// <summary>The answer of the plug-in module (analyst or function) of that id on the channel.</summary>
        public object SendCommand(Guid channelId, Guid pluginId, object command) => _sendCommand?.Invoke(channelId, pluginId, command);

        public static void Set(IPluginRegistrar host, ServerPluginContext context)
        {
            All.Remove(host);
            All.Add(host, context);
        }

        /// <summary>The server's context for the host; null until the server has set it.</summary>
        public static ServerPluginContext Find(IPluginRegistrar host) => host != null && All.TryGetValue(host, out var context) ? context : null;
    }
}
