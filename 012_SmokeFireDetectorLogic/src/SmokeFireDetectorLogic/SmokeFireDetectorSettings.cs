/*
 * Serializable settings that choose which detections run and which fire logic is used.
 * GetDefaultSettings is the one place that turns both detections on and picks FireLogicYastr; a
 * plain new instance has both off and FireLogicKonst.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace SmokeFireDetectorLogic
{
    [Serializable]
    public class SmokeFireDetectorSettings
    {
        /// <summary>
        /// OptionalField lets older saved settings without these fields still load. A missing field
        /// then comes back as false, or FireLogicKonst for the enum, not as the GetDefaultSettings
        /// value.
        /// </summary>
        [OptionalField]
        private bool _detectSmoke;

        [OptionalField]
        private bool _detectFire;

        [OptionalField]
        private FireLogicType _fireLogicType;

        public bool DetectSmoke
        {
            get { return _detectSmoke; }
            set { _detectSmoke = value; }
        }

        public bool DetectFire
        {
            get { return _detectFire; }
            set { _detectFire = value; }
        }

        public FireLogicType FireLogicType
        {
            get { return _fireLogicType; }
            set { _fireLogicType = value; }
        }

        public static SmokeFireDetectorSettings GetDefaultSettings()
        {
            return new SmokeFireDetectorSettings
            {
                _detectSmoke = true,
                _detectFire = true,
                _fireLogicType = FireLogicType.FireLogicYastr
            };
        }
    }

    [Serializable]
    public enum FireLogicType
    {
        /// <summary>
        /// Each Description holds a localization key, not display text.
        /// </summary>
        [Description("Plugins.SmokeFireDetector.DetectByNN")]
        FireLogicKonst = 0,

        [Description("Plugins.SmokeFireDetector.DetectByCV")]
        FireLogicYastr = 1
    }
}
