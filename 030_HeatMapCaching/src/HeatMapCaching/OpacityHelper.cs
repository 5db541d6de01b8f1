/*
 * Maps an OpacityTypes level to a number from 0 to 1: Low gives 0.8, Medium 0.4, High 0.2, and any
 * other value 0.4, so the number falls as the level rises.
 */
using Localization;
using CommonTools;
using PluginContracts;
using PluginTools;
using HeatMapCaching;

namespace HeatMapCaching
{
    public static class OpacityHelper
    {
        public static double GetOpacity(
            this HeatMaps.Common.OpacityTypes opacity)
        {
            switch (opacity)
            {
                // 0 to 1

                case HeatMaps.Common.OpacityTypes.Low:
                    return 0.8;
                case HeatMaps.Common.OpacityTypes.Medium:
                    return 0.4;
                case HeatMaps.Common.OpacityTypes.High:
                    return 0.2;
                default:
                    break;
            }

            return 0.4;
        }
    }
}
