/*
 * Motion-detection settings held as plain settable properties without JsonProperty names: enable
 * flags, the configuration mode, whether the camera's own detector is used, and the zones to
 * watch.
 */
using System;
using System.Collections.Generic;
using Gardalor.BaseSource;
using Gardalor.Config;
using Logging;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    [ClientData]
    internal class MotionDetectionSettings
    {
        public bool IsEnabled { get; set; }
        public MdConfigModes ConfigurationMode { get; set; }
        public bool StartEndEventEnabled { get; set; }
        public bool IsCameraMotionDetectorUsed { get; set; }
        public IEnumerable<MDZoneDef> DetectingZones { get; set; }
    }
}
