using System;
using System.Runtime.InteropServices;
using PluginCore;
using Resources.Localization;
using Tampering.Common;

namespace TamperingPluginHost
{
    [Guid("2da2778d-cb72-4117-a486-40286100893a")]
    internal class TamperingPlugin : PluginBase
    {
        public Guid Id => new Guid("2da2778d-cb72-4117-a486-40286100893a");

        public string Name => PluginStrings.GetPluginName();

        public string Manufacturer => "Example Vision Ltd";

        public void Initialize(IPluginContext context)
        {
            TamperingServices.InitializeServices(context);
            context.RegisterEventType(typeof(TamperingAlertEvent));
        }
    }
}
