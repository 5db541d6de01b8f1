/*
 * Carries motion detector options and detection zones as JSON; AnalyzeSettingsMapper hands it to
 * MotionDetectorMapper for both reading and applying.
 */
namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    using System;
    using System.Collections.Generic;

    using Logging;

    [Serializable, ClientData]
    public class RestMotionDetectorSettings
    {
        public bool? BuildInCameraDetectorEnabled;

        public bool? GenerationOfEventMotionStartAndEndEnabled;

        public bool? DetectOnlyIndependentFrames;

        public bool? CustomFpsEnabled;

        public int? CustomFpsValue;

        public List<RestMotionDetectorZone> Zones;
    }
}
