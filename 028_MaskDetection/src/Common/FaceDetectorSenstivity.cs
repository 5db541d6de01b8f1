/*
 * Five sensitivity levels ordered from Minimum to Maximum; MaskDetectionSettings maps each to two
 * float values, and each Description holds a localization key for the GUI label.
 */
using System.ComponentModel;

namespace MaskDetection.Common
{
    public enum FaceDetectorSenstivity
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
