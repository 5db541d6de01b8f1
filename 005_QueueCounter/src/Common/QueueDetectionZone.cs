/*
 * Describes one queue detection zone: a named polygon, smoothing and sensitivity choices, a max
 * allowed count and an alert flag. The id is kept in a serializable field so it persists. A fresh
 * id is assigned after deserialization when the stored data had none.
 */
using System;
using System.Runtime.Serialization;
using GUISDK;
using PluginContracts;
using LocalizedTexts;

namespace QueueCounter.Common
{
    [Serializable]
    [DoNotObfuscate]
    public sealed class QueueDetectionZone
    {
        /// <summary>
        /// OptionalField so serialized data without an id still loads; OnDeserialized then fills
        /// it.
        /// </summary>
        [OptionalField]
        private Guid _id;

        public ZonePolygon Contour { get; }

        public bool ShouldAlertOnMaxCount { get; }

        public int MaxAllowedCount { get; }
        public Sensitivity Sensitivity { get; }
        public SmoothingMode SmoothingMode { get; }

        public QueueDetectionZone(Guid id, ZonePolygon contour, SmoothingMode smoothingMode,
            Sensitivity sensitivity, int maxAllowedCount, bool shouldAlertOnMaxCount)
        {
            _id = id;
            Contour = contour;
            SmoothingMode = smoothingMode;
            Sensitivity = sensitivity;
            MaxAllowedCount = maxAllowedCount;
            ShouldAlertOnMaxCount = shouldAlertOnMaxCount;
        }

        public Guid Id => _id;

        /// <summary>
        /// The zone's name lives on its polygon, and this is the value the REST validator checks.
        /// </summary>
        public string Name => Contour.Name;

        public static QueueDetectionZone GetDefaultZone()
        {
            ZonePolygon zone = new ZonePolygon(
                ZoneNameResources.DefaultZoneName() + $" 1");
            // Default: 10-second smoothing, medium sensitivity, max count 0, alerts off, and a new
            // random id on each call.
            return new QueueDetectionZone(Guid.NewGuid(), zone, SmoothingMode.Interval10Sec, Sensitivity.Medium, 0, false);
        }

        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Guid.Empty marks a missing id; such data gets a different new id each time it is
            // loaded.
            if (_id == default(Guid))
            {
                _id = Guid.NewGuid();
            }
        }
    }
}
