/*
 * Five sensitivity levels numbered implicitly 0 to 4, so Minimum is the default value; the
 * Description keys come from QueueCounter GUI resources.
 */
using System.ComponentModel;

namespace FaceRecognition.Settings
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
        Maximum
    }
}
