/*
 * Plugin descriptor that reports a fixed id, a localized name and a manufacturer string, and
 * registers the zoom event type with the host's registrar during Initialize.
 */
using System;
using Localization;
using Gardalor.RealTimeFrameProviding;
using System.Runtime.InteropServices;
using AutoZoom;
using PluginContracts;

namespace AutoZoomIntegration
{
    [Guid("a82d87c3-7cf2-421d-aa70-4a6583d1e0c6")]
    internal class AutoZoomPlugin : IPluginDescriptor
    {
        #region Implementation of IModuleFactory

        /// <summary>
        /// Same value as the class Guid attribute.
        /// </summary>
        public Guid Id => new Guid("a82d87c3-7cf2-421d-aa70-4a6583d1e0c6");

        public string Name => PluginStrings.AutoZoomStrings.AutoZoomPluginName();

        public string Manufacturer => "Macroscop";

        public void Initialize(IPluginRegistrar rootEventFactory)
        {
            rootEventFactory.InitEventFactory(typeof(AutoZoomEvent));
        }

        #endregion
    }
}
