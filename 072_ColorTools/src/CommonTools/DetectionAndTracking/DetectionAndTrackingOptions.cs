using System;

namespace CommonTools.DetectionAndTracking
{
    /// <summary>
    /// Детекция и трекинг
    /// </summary>
    [Flags]
    public enum DetectionAndTrackingOptions
    {
        /// <summary>
        /// Ничего не нужно
        /// </summary>
        NothingNeeded               = 0,
        /// <summary>
        /// Необходима детекция
        /// </summary>
        DetectingYolo               = 1,
        /// <summary>
        /// Детекция людей OpenCv
        /// </summary>
        DetectingHumanOpenCv        = 2,
        /// <summary>
        /// Необходим трекинг
        /// </summary>
        Tracking                    = 4,
        /// <summary>
        /// Индексирование цвета человека
        /// </summary>
        HumanColorIndexing          = 8,
        /// <summary>
        /// Индексирование атрибутов авто
        /// </summary>
        VehicleAttribIndexing       = 16,
        /// <summary>
        /// Индексирование людей
        /// </summary>
        HumanEmbeddingIndexing      = 32,
        /// <summary>
        /// Индексирование автомобилей
        /// </summary>
        VehicleEmbeddingIndexing    = 64,
        /// <summary>
        /// Фильтрация по позам
        /// </summary>
        SkeletonDetectAndFilter     = 128,
        /// <summary>
        /// Вычислять объекты только по маскам движения
        /// </summary>
        MotionObjects               = 256,
        /// <summary>
        /// Трекинг объектов вычисленных на основе движения
        /// </summary>
        TrackingMotionObjects       = 512
    }
}
