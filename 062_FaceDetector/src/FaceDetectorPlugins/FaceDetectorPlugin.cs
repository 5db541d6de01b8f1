/*
 * Plugin entry point: the host reads its fixed Id, name and manufacturer, then calls Initialize.
 * Initialize registers the face-detected event type and passes the context to HostContext.
 */
using System;
using System.Runtime.InteropServices;
using PluginFramework;
using PluginContracts;
using IPlugin = PluginContracts.IPluginDescriptor;
using IPluginContext = PluginContracts.IPluginRegistrar;
using Platform;

namespace FaceDetectorPlugins
{
    [Guid("A8961185-C0D5-4C74-BCF3-0596E4F3DAEF")]
    internal sealed class FaceDetectorPlugin : IPlugin
    {
        public Guid Id { get; } = new Guid("A8961185-C0D5-4C74-BCF3-0596E4F3DAEF");

        /// <summary>
        /// The name is looked up on every read rather than stored.
        /// </summary>
        public string Name => SystemInfo.DeviceInfo.GetPluginName();

        public string Manufacturer { get; } = "Example Vision, LLC";

        public void Initialize(IPluginContext context)
        {
            context.RegisterEventType(typeof(Gardalor.RealTimeFrameProviding.FaceDetectedEvent));
            HostContext.Configure(context);
        }
    }
}
