using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
namespace ServerCore
{
    /// <summary>Platform of a mobile device registered for push messages.</summary>
    public enum MobilePushOs
    {
        Android,
        iOS,
        IOSDebug
    }
}
