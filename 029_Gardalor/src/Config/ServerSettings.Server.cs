using System;

namespace Gardalor.Config
{
    /// <summary>What the server core reads at start: firewall port opening, UPnP and the ONVIF service.</summary>
    public partial class ServerSettings
    {
        public bool? IsPortOpeningEnable { get; set; } = true;
        public bool? IsUseUpnp { get; set; } = true;
        public OnvifServerSettings OnvifServerSettings { get; set; } = new OnvifServerSettings();
    }

    /// <summary>The server's ONVIF service: on or off, and the password ONVIF clients sign in with.</summary>
    [Serializable]
    public class OnvifServerSettings
    {
        public bool IsEnabled { get; set; }
        public string PlainPassword { get; set; }
    }
}
