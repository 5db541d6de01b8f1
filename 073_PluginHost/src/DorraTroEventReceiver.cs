using Gardalor.Action_;
using ExternalSystems.Common;
using ExternalSystems.Common.Events;
using DorraTro.Common;
using DorraTro.Settings.ChannelSettings;

namespace PluginHost
{
    class EventReceiver : EventReceiver<AccessEvent>
    {
        public EventReceiver(DorraTroEventReceivingSettings rs, GenerateEventDelegate event_callback) : base(rs, DeviceIdSelector.Instance, event_callback)
        {
        }
    }

    /// <summary>
    /// Matches an access event to the configured channels by its device identifier.
    /// </summary>
    class DeviceIdSelector : IEventIdDetector<AccessEvent>
    {
        public static readonly DeviceIdSelector Instance = new DeviceIdSelector();

        public bool TryGetDeviceId(AccessEvent value, ExternalSystemObjectTypes type, out string evId)
        {
            evId = value.DeviceId;
            // Always succeeds, for every object type. A null DeviceId is passed on as it is.
            return true;
        }
    }
}
