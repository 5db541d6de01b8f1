/*
 * Options for heat map rendering: value scale, opacity level, color scheme and normalization mode.
 * Each member carries a Description attribute holding a text key, and explicit values start at
 * zero in each enum.
 */
using System.ComponentModel;

namespace HeatMaps.Common
{
    public enum Scale
    {
        [Description("Plugins.HeatMaps.ScaleLinear")]
        Linear = 0,
        [Description("Plugins.HeatMaps.ScaleLogarithmic")]
        Logarithmic = 1,
        [Description("Plugins.HeatMaps.ScaleExponential")]
        Exponential = 2
    };
    public enum OpacityTypes
    {
        [Description("Plugins.HeatMaps.OpacityLow")]
        Low = 0,
        [Description("Plugins.HeatMaps.OpacityMedium")]
        Medium = 1,
        [Description("Plugins.HeatMaps.OpacityHigh")]
        High = 2
    }

    public enum ImageColorScheme
    {
        [Description("Plugins.HeatMaps.BlueRedColorType")]
        BlueRed = 0,
        [Description("Plugins.HeatMaps.BlueGreenYellowRedColorType")]
        BlueGreenYellowRed = 1,
        [Description("Plugins.HeatMaps.VioletYellowColorType")]
        VioletYellow = 2
    }

    public enum NormMode
    {
        /// <summary>
        /// Coord's description key names space normalization, as opposed to normalization over
        /// time.
        /// </summary>
        [Description("Plugins.HeatMaps.NormModeSpace")]
        Coord = 0,
        [Description("Plugins.HeatMaps.NormModeTime")]
        Time = 1
    }
}
