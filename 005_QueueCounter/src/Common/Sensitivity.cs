/*
 * Five sensitivity levels from Minimum to Maximum; each Description is a localization key, not
 * display text, and Medium is the default zone's level.
 */
using System.ComponentModel;

namespace QueueCounter.Common
{
    public enum Sensitivity
    {
        [Description("Plugins.QueueCounter.GUI.SensitivityMin")]
        Minimum,
        [Description("Plugins.QueueCounter.GUI.SensitivityLow")]
        Low,
        [Description("Plugins.QueueCounter.GUI.SensitivityMed")]
        Medium,
        [Description("Plugins.QueueCounter.GUI.SensitivityHigh")]
        High,
        [Description("Plugins.QueueCounter.GUI.SensitivityMax")]
        Maximum,
    }

}
