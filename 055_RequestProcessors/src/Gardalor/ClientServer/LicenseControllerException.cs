using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class LicenseControllerException : Exception
    {
        public LicenseControllerException() { }
        public LicenseControllerException(string message) : base(message) { }
        public LicenseControllerException(string message, Exception inner) : base(message, inner) { }
    }
}
