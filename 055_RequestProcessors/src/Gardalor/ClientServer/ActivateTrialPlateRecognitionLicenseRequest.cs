using Gardalor;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;
using ServerCore;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class ActivateTrialPlateRecognitionLicenseRequest : ServerRequest
    {
        public PlateRecognitionLicenseType LicenseType { get; set; }
    }
}
