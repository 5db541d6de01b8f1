using System.Collections.Generic;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;

namespace Gardalor.Config
{
    /// <summary>What a server's licence allows (read from the licence; nothing here grants it).</summary>
    [Serializable]
    public class LicParams
    {
        public bool DortevikIntegration { get; set; }
        public ServerCore.SystemEditions SystemEdition { get; set; }
        public int MaxPlateRecognChannels { get; set; }
    }

    /// <summary>The licence itself: its id.</summary>
    [Serializable]
    public class LicenseInformation
    {
        public string LicenseId { get; set; }
    }
}

namespace ServerCore
{
    public enum SystemEditions
    {
        Start,
        Lite,
        Standard,
        Professional,
        Ultra
    }
}
