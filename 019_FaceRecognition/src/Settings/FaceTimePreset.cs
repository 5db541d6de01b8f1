/*
 * Time filter presets: Zero, which is 0, is labelled as no time filter; the others, 1 to 3, reuse
 * heat-map decay labels as their keys.
 */
using System.ComponentModel;

namespace FaceRecognition.Settings
{
    public enum FaceTimePreset
    {
        [Description("FaceRecognitionPlugin.SettingsWindow.NoTimeFilter")]
        Zero = 0,

        [Description("Plugins.HeatMaps.GUI.Decay5Sec")]
        FiveSeconds,

        [Description("Plugins.HeatMaps.GUI.Decay30Sec")]
        ThirtySeconds,

        [Description("Plugins.HeatMaps.GUI.Decay1Min")]
        OneMinute
    }
}
