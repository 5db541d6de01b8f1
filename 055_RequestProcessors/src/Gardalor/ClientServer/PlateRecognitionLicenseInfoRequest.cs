using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using ServerCore;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class PlateRecognitionLicenseInfoRequest : ServerRequest
    {
    }
}
