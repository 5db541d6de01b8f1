/*
 * Violation kinds; each Description holds a localization key that GetDescription turns into the
 * text used in alert descriptions.
 */
using System.ComponentModel;

namespace HardHatDetection.Common
{
    public enum ViolationType
    {
        [Description("Plugins.HardHatDetection.NoHardhat")]
        NoHardHat,
        
        [Description("Plugins.HardHatDetection.NoSafetyVest")]
        NoSafetyVest,

        [Description("Plugins.HardHatDetection.WorkwearMissing")]
        UniformColorMismatch
    }
}
