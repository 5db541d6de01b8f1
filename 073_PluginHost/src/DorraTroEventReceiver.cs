/*
 * Adapts DorraTro messages to the common monitored forwarder. EventReceiver hands the channel
 * receiving settings, the shared DeviceIdSelector and the callback to its base, and
 * DeviceIdSelector takes each message's source id from its DeviceId.
 */
using Gardalor.Action_;
using ExternalSystems.Common;
using ExternalSystems.Common.Events;
using AccessEvent = DorraTro.Client.EventMessage;
using Consumer = DeviceTreeModels.EventReceiver;
using FrameProviding;
using DorraTro.Settings.ChannelSettings;

namespace PluginHost
{
    class EventReceiver : MonitoredEventForwarder<AccessEvent>
    {
        public EventReceiver(DorraTroEventReceivingSettings rs, GenerateEventDelegate event_callback) : base(rs, DeviceIdSelector.Instance, event_callback)
        {
        }
    }

    partial class DeviceIdSelector : IFrameSource<AccessEvent>
    {
        public static readonly DeviceIdSelector Instance = new DeviceIdSelector();

        /// <summary>
        /// Always succeeds and ignores the requested object type.
        /// </summary>
        public bool TryResolveSource(AccessEvent value, ExternalSystemObjectTypes type, out string evId)
        {
            evId = value.DeviceId;
            return true;
        }
    }
}
