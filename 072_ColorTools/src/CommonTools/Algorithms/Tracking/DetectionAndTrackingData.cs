/*
 * Immutable tracker payload for one detection: a raw label, person colors with a person index
 * array, a vehicle color, category and index array, and a bounding-box hash. It derives from
 * TrackerObjectData, so it can serve as the Data of a trajectory node.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using Gardalor.Analysis;

namespace CommonTools.Algorithms.Tracking
{
    [Serializable]
    [Obfuscation(ApplyToMembers = true, Exclude = false)]
    public class DetectionAndTrackingData : TrackerObjectData
    {
        /// <summary>
        /// Stores every argument as given. The arrays are kept by reference, so later changes to
        /// them show through HumanIndex and VehicleIndex, and hashCode becomes BoundingBoxHash.
        /// </summary>
        public DetectionAndTrackingData(string rawLabel, int hashCode,
            IReadOnlyList<ObjectColor> humanColors, float[] humanIndex,
            ObjectColor vehicleColor,  VehicleCategories vehicleCategory, float[] vehicleIndex)
        {
            RawLabel = rawLabel;
            HumanColors = humanColors;
            HumanIndex = humanIndex;
            VehicleColor = vehicleColor;
            VehicleCategory = vehicleCategory;
            VehicleIndex = vehicleIndex;
            BoundingBoxHash = hashCode;
        }

        public string RawLabel { get; }

        public IReadOnlyList<ObjectColor> HumanColors { get; }

        public float[] HumanIndex { get; }

        public ObjectColor VehicleColor { get; }

        public VehicleCategories VehicleCategory { get; }

        public float[] VehicleIndex { get; }
        
        public int BoundingBoxHash { get; }
    }
}
