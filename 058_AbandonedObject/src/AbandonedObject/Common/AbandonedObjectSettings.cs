/*
 * Holds the detector's user settings: scene quality, sensitivity, performance mode, alarm delay,
 * object size bounds and the analysed zone. The size bounds are stored as rectangles, and each
 * rectangle setter also keeps a single derived size, the square root of width times height, which
 * the read-only size and percent properties return. Defaults come from DefaultSettings, the copy
 * constructor clones through the same setters, and ConvertFromOldSettings maps the older
 * AnalystSettings format, read by the module's serializer, onto a default instance.
 */
using System;
using System.ComponentModel;
using System.Windows;
using AbandonedObject.Common;
using AbandonedObjectDetection;
using PluginContracts;

namespace AbandonedObject.Common
{
    /// <summary>
    /// Настройки плагина оставленного предмета
    /// </summary>
    [PluginType]
    [Serializable]
    public class AbandonedObjectSettings
    {
        private SceneQuality _sceneQuality;
        private DetectionSensitivity _sensitivity;
        private PerfMode _perfMode;

        /// <summary>
        /// AlarmTime and AlarmTimeSec both read and write this one field, so changing either view
        /// changes the other.
        /// </summary>
        private TimeSpan _alarmTime;
        private Rect _minSizeRect;
        private Rect _maxSizeRect;
        /// <summary>
        /// Assigned only by the MinObjectSizeRect setter, so it always matches the current minimum
        /// rectangle.
        /// </summary>
        private double _minSize;
        private double _maxSize;
        private GUISDK.ZoneBase _zone;

        /// <summary>
        /// Качество изображения
        /// </summary>
        public SceneQuality SceneQuality
        {
            get => _sceneQuality;
            set => _sceneQuality = value;
        }

        /// <summary>
        /// Чувствительность детектора
        /// </summary>
        public DetectionSensitivity Sensitivity
        {
            get => _sensitivity;
            set => _sensitivity = value;
        }

        /// <summary>
        /// Параметры производительности
        /// </summary>
        public PerfMode PerfMode
        {
            get => _perfMode;
            set => _perfMode = value;
        }

        /// <summary>
        /// Интервал до тревоги найденного предмета
        /// </summary>
        public TimeSpan AlarmTime
        {
            get => _alarmTime;
            set => _alarmTime = value;
        }

        /// <summary>
        /// Интервал до тревоги найденного предмета в секундах
        /// </summary>
        public Double AlarmTimeSec
        {
            // For example, 90 seconds reads as 90.0, and setting 2.5 stores 2.5 seconds.
            get => _alarmTime.TotalSeconds;
            set => _alarmTime = TimeSpan.FromSeconds(value);
        }

        /// <summary>
        /// Минимальный размер объекта для обнаружения
        /// </summary>
        public Double MinObjectSize => _minSize;
        /// <summary>
        /// Максимальный размер объекта для обнаружения
        /// </summary>
        public Double MaxObjectSize => _maxSize;
        /// <summary>
        /// Минимальный размер объекта для обнаружения в пересчете на проценты от размера зоны
        /// для интерфейса
        /// </summary>
        public Double MinObjectSizePercent => _minSize * 100;
        /// <summary>
        /// Максимальный размер объекта для обнаружения в пересчете на проценты от размера зоны
        /// для интерфейса
        /// </summary>
        public Double MaxObjectSizePercent => _maxSize * 100;
        /// <summary>
        /// Минимальная ширина и высота объекта для обнаружения
        /// </summary>
        public Rect MinObjectSizeRect
        {
            get => _minSizeRect;
            set
            {
                _minSizeRect = value;
                // Only Width and Height count; X and Y are ignored. The default 0.05 by 0.05 gives
                // sqrt(0.0025) = 0.05, so MinObjectSizePercent reads 5; the default maximum 0.5 by
                // 0.5 gives 0.5, or 50 percent.
                _minSize = Math.Sqrt(_minSizeRect.Width * _minSizeRect.Height);
            }
        }
        /// <summary>
        /// Максимальная ширина и высота объекта для обнаружения
        /// </summary>
        public Rect MaxObjectSizeRect
        {
            get => _maxSizeRect;
            set
            {
                _maxSizeRect = value;
                // Same rule as the minimum: a 0.6 by 0.6 rectangle yields 0.6.
                _maxSize = Math.Sqrt(_maxSizeRect.Width * _maxSizeRect.Height);
            }
        }

        /// <summary>
        /// Зона для анализа
        /// </summary>
        public GUISDK.ZoneBase Zone
        {
            get => _zone;
            set => _zone = value;
        }

        public AbandonedObjectSettings()
        {
            // A null zone is allowed here, and the copy constructor carries null through.
            _zone = null;
        }

        /// <summary>
        /// Goes through the public setters so _minSize and _maxSize are recomputed from the copied
        /// rectangles.
        /// </summary>
        public AbandonedObjectSettings(AbandonedObjectSettings from)
        {
            SceneQuality = from.SceneQuality;
            Sensitivity = from.Sensitivity;
            PerfMode = from.PerfMode;
            AlarmTime = from.AlarmTime;
            MinObjectSizeRect = from.MinObjectSizeRect;
            MaxObjectSizeRect = from.MaxObjectSizeRect;
            // The zone is rebuilt from the source's Map with its Name and Id set, so the copy
            // holds a new ZoneBase rather than the source's instance.
            _zone = from.Zone == null ? null : new GUISDK.ZoneBase(from.Zone.Map) {Name = from.Zone.Name, Id = from.Zone.Id};
        }

        /// <summary>
        /// Reads only the first entry of ZonesWithSettings; further zones are dropped, and an empty
        /// collection makes the indexer throw ArgumentOutOfRangeException. SceneQuality,
        /// Sensitivity and PerfMode are not mapped and keep their defaults.
        /// </summary>
        internal static AbandonedObjectSettings ConvertFromOldSettings(AnalystSettings from)
        {
            var settings = DefaultSettings();
            settings.AlarmTime = from.ZonesWithSettings[0].ZoneSettings.AlarmTime;
            var zoneBase = from.ZonesWithSettings[0].Base;
            var oldMinW = from.ZonesWithSettings[0].ZoneSettings.MinObjectWidthKoef;
            var oldMinH = from.ZonesWithSettings[0].ZoneSettings.MinObjectHeightKoef;
            // The old zone object is taken by reference, not rebuilt as in the copy constructor.
            settings._zone = zoneBase;
            // Old width and height coefficients become the rectangle size; the legacy defaults
            // 0.04 by 0.05 give a minimum size of sqrt(0.002), about 0.045.
            settings.MinObjectSizeRect = new Rect(0, 0, oldMinW, oldMinH);
            var oldMaxW = from.ZonesWithSettings[0].ZoneSettings.MaxObjectWidthKoef;
            var oldMaxH = from.ZonesWithSettings[0].ZoneSettings.MaxObjectHeightKoef;
            settings.MaxObjectSizeRect = new Rect(0, 0, oldMaxW, oldMaxH);
            return settings;
        }

        public static AbandonedObjectSettings DefaultSettings()
        {
	        // Defaults give a 60 second alarm, minimum size 0.05 and maximum 0.5; the rectangles'
	        // offsets affect neither derived size.
	        var settings = new AbandonedObjectSettings
	        {
		        SceneQuality = SceneQuality.Medium,
		        Sensitivity = DetectionSensitivity.Medium,
		        PerfMode = PerfMode.HighReliability,
		        AlarmTime = TimeSpan.FromSeconds(60d),
		        MinObjectSizeRect = new Rect(0.1, 0.1, 0.05, 0.05),
		        MaxObjectSizeRect = new Rect(0.3, 0.3, 0.5, 0.5),
	        };
	        return settings;
        }
    }
    
    public enum PerfMode
    {
        /// <summary>
        /// Высокая надежность
        /// </summary>
        [Description("Plugins.AbandonedObject.PerfModeHiRel")]
        HighReliability,

        /// <summary>
        /// Высокая производительность
        /// </summary>
        [Description("Plugins.AbandonedObject.PerfModeHiPerf")]
        HighPerformance,
    }

    /// <summary>
    /// Качество изображения
    /// </summary>
    [PluginType]
    [Serializable]
    public enum SceneQuality
    {
        /// <summary>
        /// Низкое
        /// </summary>
        [Description("Plugins.AbandonedObject.SceneQualityLow")]
        Low,

        /// <summary>
        /// Среднее
        /// </summary>
        [Description("Plugins.AbandonedObject.SceneQualityMedium")]
        Medium,

        /// <summary>
        /// Высокое
        /// </summary>
        [Description("Plugins.AbandonedObject.SceneQualityHigh")]
        High,

        /// <summary>
        /// Оригинал
        /// </summary>
        [Description("Plugins.AbandonedObject.SceneQualityOriginal")]
        Original
    }
}
