/*
 * Holds one alert rule for a channel: which checks are switched on (hard hat, safety vest, clothes
 * colour), the colours that count as matching clothing, and the zone the rule applies to. Values
 * are set once in the constructor and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CommonTools.Algorithms.Tracking;

namespace HardHatDetection.Common
{
    [Serializable]
    public class AlertInfo
    {
        private readonly bool _detectHardHats;
        private readonly bool _detectSafetyVests;
        private readonly bool _detectClothesColor;
        /// <summary>
        /// The caller's list is kept by reference, so later changes to it show through
        /// ClothesColors.
        /// </summary>
        private readonly List<Color> _clothesColors;
        private readonly AlertZone _alertZone;

        public AlertInfo(bool detectHardHats,
                         bool detectSafetyVests,
                         bool detectClothesColor,
                         List<Color> clothesColors,
                         AlertZone alertZone)
        {
            _detectHardHats = detectHardHats;
            _detectSafetyVests = detectSafetyVests;
            _detectClothesColor = detectClothesColor;
            _clothesColors = clothesColors;
            _alertZone = alertZone;
        }

        public bool DetectHardHats => _detectHardHats;
        public bool DetectSafetyVests => _detectSafetyVests;
        public bool DetectClothesColor => _detectClothesColor;
        public List<Color> ClothesColors => _clothesColors;
        public AlertZone AlertZone => _alertZone;
    }
}
