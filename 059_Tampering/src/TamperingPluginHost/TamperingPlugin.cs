using System;
using System.Runtime.InteropServices;
using PluginContracts;
using Resources.Localization;
using Tampering.Common;

namespace TamperingPluginHost
{
    /// <summary>
    /// The attribute GUID and the Id property hold the same value.
    /// </summary>
    [Guid("2da2778d-cb72-4117-a486-40286100893a")]
    internal class TamperingPlugin : IPluginDescriptor
    {
        public Guid Id => new Guid("2da2778d-cb72-4117-a486-40286100893a");

        public string Name => PluginStrings.GetPluginName();

        public string Manufacturer => "Example Vision Ltd";

        /// <summary>
        /// Host services are cached first, so they are available before the alert event type is
        /// registered. Only the alert event type is registered here.
        /// </summary>
        public void Initialize(IPluginRegistrar context)
        {
            TamperingServices.InitializeServices(context);
            context.RegisterEventType(typeof(TamperingAlertEvent));
        }
    }
}
