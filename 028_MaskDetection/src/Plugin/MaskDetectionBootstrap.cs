using G4EFVDJVMq4VsLsUOiIq;

namespace MaskDetection.Plugin
{
    /// <summary>
    /// Static holders filled by ApplyPluginContext. They are null until that call has run.
    /// </summary>
    public static class MaskDetectionBootstrap
    {
        public static EventHost Host { get; private set; }
        public static EventTreeNode EventTree { get; private set; }
        public static ModuleConfiguration Configuration { get; private set; }

        public static void ApplyPluginContext(PluginContext context)
        {
            Host = context.CRy54xYyBKR();
            // Child node named "MaskDetection" in the event tree the host provides.
            EventTree = context.Wlx54dQPvha().Nlg572n0Abe("MaskDetection");
            Configuration = context.TwY54JEUoNd();
        }
    }
}
