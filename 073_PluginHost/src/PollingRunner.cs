using ExternalSystems.Common.Events;
using DorraTro.Common;
using DorraTro.Settings.GeneralSettings;

namespace PluginHost
{
    /// <summary>
    /// Binds the generic wrapper to this plugin's consumer, settings and provider types.
    /// </summary>
    class PollingRunner : EventProcessorWrapper<Consumer, DorraTroGeneralSettings, PollingProvider>
    {
    }
}
