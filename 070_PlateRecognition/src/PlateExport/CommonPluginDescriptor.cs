/*
 * Describes the plugin to the host: a fixed identity, and on Initialize the shared services and
 * the event types.
 */
using System;
using System.Runtime.InteropServices;
using AutoVPRSPlugin;
using Markers;
using PluginContracts;
using PlateRecognition.Events;

namespace PlateExport
{
    [Guid("AC0F04F7-218C-420A-A777-F45BAD8506A8")]
    internal class CommonPluginDescriptor : IPluginDescriptor
    {
        public Guid Id
        {
            // Must match the Guid attribute on the class; a new Guid value is built on every read.
            get { return new Guid("AC0F04F7-218C-420A-A777-F45BAD8506A8"); }
        }

        public string Name
        {
            get { return "PlateRecognition.Common"; }
        }

        public string Manufacturer
        {
            get { return "Example Vendor"; }
        }

        /// <summary>
        /// Fills the static SdkServices and GlobalHandles members that other code logs through,
        /// such as AutoVPRSCountry.GetLoadTemplateStrings, so that code depends on this method
        /// having run first. It then registers seven event types with the host.
        /// </summary>
        public void Initialize(IPluginRegistrar context)
        {
            SdkServices.Logger = context.GetLogManager().GetLogger("AutoVPRS");
            SdkServices.FallbackLogger = context.GetLogManager().GetLogger("PlateDbReplication");
            SdkServices.PathProvider = context.GetPathProvider();
            GlobalHandles.Handle = context.GetHandle();
            context.RegisterEventType(typeof(PlateRecognizedEvent));
            context.RegisterEventType(typeof(CmdUpBarrierEvent));
            context.RegisterEventType(typeof(CmdDownBarrierEvent));
            context.RegisterEventType(typeof(ParkingZoneCountChangedEvent));
            context.RegisterEventType(typeof(ParkingZoneStatusUpdatedEvent));
            context.RegisterEventType(typeof(ParkingZoneCapacityEvent));
            context.RegisterEventType(typeof(ZoneCountUpdatedVisualizationEvent));
        }
    }
}
