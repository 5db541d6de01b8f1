/*
 * Holds the tampering detector configuration: which detectors are on, one sensitivity for each of
 * four detectors, and a zone. TamperingType values are bit flags, so any mix of detectors fits in
 * one value. Defaults and deserialization both fall back to all detectors enabled. Settings expose
 * only getters and can't be changed after construction.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using PluginCore;

namespace Tampering.Common
{
    /// <summary>
    /// The values run in order from 0 to 4, so a saved value maps to a level by its number.
    /// </summary>
    public enum TamperingSensitivity
    {
        [Description("Plugins.QueueCounter.GUI.SensitivityMin")]
        Minimum = 0,
        [Description("Plugins.QueueCounter.GUI.SensitivityLow")]
        Low = 1,
        [Description("Plugins.QueueCounter.GUI.SensitivityMed")]
        Medium = 2,
        [Description("Plugins.QueueCounter.GUI.SensitivityHigh")]
        High = 3,
        [Description("Plugins.QueueCounter.GUI.SensitivityMax")]
        Maximum = 4
    }

    [Flags]
    public enum TamperingType
    {
        /// <summary>
        /// None is the default value, so it is also what an optional field holds when it is missing
        /// from saved data.
        /// </summary>
        None                = 0,
        Defocusing          = 0b00001,
        MovedCamera         = 0b00010,
        Lightering          = 0b00100,
        CoveredCamera       = 0b01000,
        SwitchLight         = 0b10000,
        /// <summary>
        /// All five bits set, 0b11111 = 31. SwitchLight has no matching sensitivity field in
        /// TamperingSettings.
        /// </summary>
        All = Defocusing | MovedCamera | Lightering | CoveredCamera | SwitchLight
    }

    [Serializable]
    [Plugin]
    public class TamperingSettings
    {
        /// <summary>
        /// Every field is optional, so older serialized data without it still loads. Missing
        /// sensitivities become Minimum (0), a missing zone stays null, and missing detectors are
        /// handled in OnDeserializedMethod.
        /// </summary>
        [OptionalField]
        private TamperingType _enabledDetectors;
        [OptionalField]
        private TamperingSensitivity _defocusingSensitivity;
        [OptionalField]
        private TamperingSensitivity _lighteringSensitivity;
        [OptionalField]
        private TamperingSensitivity _coveredCameraSensitivity;
        [OptionalField]
        private TamperingSensitivity _movedCameraSensitivity;
        [OptionalField]
        private GUISDK.ZoneBase _zone;

        public TamperingSettings(
            TamperingType detectors,
            TamperingSensitivity defocusingSens,
            TamperingSensitivity lighteringSens,
            TamperingSensitivity coveredCameraSens,
            TamperingSensitivity movedCameraSens,
            GUISDK.ZoneBase zone)
        {
            _enabledDetectors = detectors;
            _defocusingSensitivity = defocusingSens;
            _lighteringSensitivity = lighteringSens;
            _coveredCameraSensitivity = coveredCameraSens;
            _movedCameraSensitivity = movedCameraSens;
            _zone = zone;
        }

        /// <summary>
        /// Copies each value from an existing settings object. The zone is assigned from the
        /// source's Zone property.
        /// </summary>
        public TamperingSettings(TamperingSettings from)
        {
            _enabledDetectors = from.EnabledDetectors;
            _defocusingSensitivity = from.DefocusingSensitivity;
            _lighteringSensitivity = from._lighteringSensitivity;
            _coveredCameraSensitivity = from.CoveredCameraSensitivity;
            _movedCameraSensitivity = from.MovedCameraSensitivity;
            _zone = from.Zone;
        }

        public TamperingType EnabledDetectors => _enabledDetectors;

        public TamperingSensitivity DefocusingSensitivity => _defocusingSensitivity;

        public TamperingSensitivity LighteringSensitivity => _lighteringSensitivity;

        public TamperingSensitivity CoveredCameraSensitivity => _coveredCameraSensitivity;

        public TamperingSensitivity MovedCameraSensitivity => _movedCameraSensitivity;

        public GUISDK.ZoneBase Zone => _zone;

        /// <summary>
        /// Enables all detectors at Medium sensitivity with a newly constructed zone.
        /// </summary>
        public static TamperingSettings GetDefaultSettings()
        {
            GUISDK.ZoneBase zone = new GUISDK.ZoneBase();
            return new TamperingSettings(
                TamperingType.All,
                TamperingSensitivity.Medium,
                TamperingSensitivity.Medium,
                TamperingSensitivity.Medium,
                TamperingSensitivity.Medium,
                zone);
        }

        /// <summary>
        /// Runs after deserialization. An empty flag set, whether missing or saved as None, becomes
        /// All, so settings never reload with every detector off.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            if (EnabledDetectors == TamperingType.None)
            {
                _enabledDetectors = TamperingType.All;
            }
        }
    }
}
