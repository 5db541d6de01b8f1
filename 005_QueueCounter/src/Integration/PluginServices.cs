/*
 * Static holder for the host services the plugin uses. ConfigureServices must run before any
 * property is read, or they stay null. Storage is requested under the key QueueCounter.
 */
using PluginContracts;

namespace QueueCounter.Integration
{
    public static class PluginServices
    {
        public static IFrameProcessor FrameProcessor { get; private set; }
        public static IPluginStorage Storage { get; private set; }

        public static IEventRegistry EventRegistry { get; private set; }

        public static void ConfigureServices(IPluginRegistrar host)
        {
            FrameProcessor = host.GetFrameProcessor();
            Storage = host.GetStorageProvider().GetStorage("QueueCounter");
            EventRegistry = host.GetEventRegistry();
        }
    }
}
