/*
 * Adds no members to the DorraTro consumer registry; ChannelEventPlugin reaches the registry
 * through the base type's Instance.
 */
using ExternalSystems.Common.Events;
using AccessEvent = DorraTro.Client.EventMessage;
using Consumer = DeviceTreeModels.EventReceiver;
using PluginTools;
using DorraTro.Settings.GeneralSettings;

namespace PluginHost
{
    class PollingRunner : SharedConsumerRegistry<Consumer, DorraTroGeneralSettings, PollingProvider>
    {
    }
}
