/*
 * Smoothing choices: none, or intervals of 10, 15, 30 or 60 seconds. Descriptions are localization
 * keys, and 10 seconds is the default zone's mode.
 */
using System.ComponentModel;

namespace QueueCounter.Common
{
    public enum SmoothingMode
    {
        [Description("Plugins.QueueCounter.GUI.SmoothingDisabled")]
        None,
        [Description("Plugins.QueueCounter.GUI.Interval10Sec")]
        Interval10Sec,
        [Description("Plugins.QueueCounter.GUI.Interval15Sec")]
        Interval15Sec,
        [Description("Plugins.QueueCounter.GUI.Interval30Sec")]
        Interval30Sec,
        [Description("Plugins.QueueCounter.GUI.Interval60Sec")]
        Interval60Sec,
    }


}
