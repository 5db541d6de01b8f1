/*
 * Converts between face time presets and their lengths in seconds, rounding a count of seconds
 * down to the nearest preset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FaceRecognition.Settings;

namespace FaceStorage
{
    internal class FaceTimePresetMap
    {
        private static readonly Dictionary<FaceTimePreset, int> FaceTimePresetToSecondsMap = new Dictionary<FaceTimePreset, int>
        {
            { FaceTimePreset.Zero, 0 },
            { FaceTimePreset.FiveSeconds, 5 },
            { FaceTimePreset.ThirtySeconds, 30 },
            { FaceTimePreset.OneMinute, 60 }
        };

        public FaceTimePreset GetPresetForSeconds(int value)
        {
            // Relies on the map enumerating in ascending seconds: reversed, the first preset not
            // above value wins, so 45 skips 60 and returns ThirtySeconds; negatives fall through
            // to Zero.
            foreach (var preset in FaceTimePresetToSecondsMap.Reverse())
            {
                if (value >= preset.Value)
                    return preset.Key;
            }
            return FaceTimePreset.Zero;
        }

        public int GetSecondsForPreset(FaceTimePreset preset)
        {
            if (!FaceTimePresetToSecondsMap.TryGetValue(preset, out var seconds))
                throw new ArgumentOutOfRangeException($"{preset} was not in the FaceTimePresetToSecondsMap");

            return seconds;
        }
    }
}
