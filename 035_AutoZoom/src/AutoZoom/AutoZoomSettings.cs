/*
 * Holds zoom tuning values whose setters clamp each input into a range. Object size limits are
 * fractions of the frame size, and each minimum is kept at least 1.2 times below its matching
 * maximum. The copy constructor restores settings from an earlier instance or falls back to
 * defaults. DefaultSettings builds the baseline by writing fields directly.
 */
using System;
using Core;

namespace AutoZoom
{
    [Serializable]
    [ExtensionType]
    public class AutoZoomSettings
    {
        #region Fields

        /// <summary>
        /// Marks an instance as holding real values; the copy constructor treats an instance
        /// without this flag as empty and uses the defaults instead.
        /// </summary>
        private bool _notEmptySerialized;
        private double _zoomCoefficient;
        private double _minObjectWidth; // чувствительность по ширине объекта
        private double _minObjectHeight; // чувствительность по высоте объекта
        private double _maxObjectWidth;
        private double _maxObjectHeight;
        public bool MergeAllObjects;

        #endregion
        #region Properties

        public double ZoomCoefficient // Коэф. зума
        {
            get => _zoomCoefficient;
            // Clamped to 1.2..3, so 5 becomes 3 and 1 becomes 1.2.
            set => _zoomCoefficient = SetValue(value, 1.2, 3);
        }

        public double MinObjectWidth // ширина объекта относительно ширины кадра
        {
            get => _minObjectWidth;
            set
            {
                // The minimum may reach at most max/1.2: with a maximum of 0.6, a proposed 0.8 is
                // stored as 0.5.
                var maxOffset = _maxObjectWidth / 1.2;
                _minObjectWidth = SetValue(value, 0, maxOffset);
            }
        }

        public double MinObjectHeight // высота объекта относительно высоты кадра
        {
            get => _minObjectHeight;
            set
            {
                var maxOffset = _maxObjectHeight / 1.2;
                _minObjectHeight = SetValue(value, 0, maxOffset);
            }
        }

        public double MaxObjectWidth // ширина объекта относительно ширины кадра
        {
            get => _maxObjectWidth;
            set
            {
                // The maximum may not drop below 1.2 times the current minimum, nor exceed 1, the
                // full frame.
                var minOffset = _minObjectWidth * 1.2;
                _maxObjectWidth = SetValue(value, minOffset, 1);
            }
        }

        public double MaxObjectHeight
        {
            get => _maxObjectHeight;
            set
            {
                var minOffset = _minObjectHeight * 1.2;
                _maxObjectHeight = SetValue(value, minOffset, 1);
            }
        }

        #endregion
        #region Private methods

        private static double SetValue(double proposalVal, double minVal, double maxVal)
        {
            return proposalVal > maxVal ? maxVal : proposalVal < minVal ? minVal : proposalVal;
        }

        #endregion
        #region Constructors

        private AutoZoomSettings()
        {
        }

        public AutoZoomSettings(AutoZoomSettings oldSettings)
        {
            if (oldSettings == null || !oldSettings._notEmptySerialized)
                oldSettings = DefaultSettings();
            _notEmptySerialized = oldSettings._notEmptySerialized;

            // Maximums are assigned before minimums because each minimum setter clamps against the
            // current maximum; while the maximum is still 0, the minimum would be forced to 0.
            ZoomCoefficient = oldSettings.ZoomCoefficient;
            MaxObjectWidth = oldSettings.MaxObjectWidth;
            MaxObjectHeight = oldSettings.MaxObjectHeight;
            MinObjectWidth = oldSettings.MinObjectWidth;
            MinObjectHeight = oldSettings.MinObjectHeight;
            MergeAllObjects = oldSettings.MergeAllObjects;
        }

        public static AutoZoomSettings DefaultSettings()
        {
            return new AutoZoomSettings
            {
                _notEmptySerialized = true,
                _zoomCoefficient = 2,
                _minObjectWidth = 0.05,
                _minObjectHeight = 0.10,
                _maxObjectWidth = 1,
                _maxObjectHeight = 1,
                MergeAllObjects = true
            };
        }

        #endregion
    }
}
