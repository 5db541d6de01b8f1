using System.Windows;
using FaceRecognition.Settings;

namespace FaceRecognition.Server.Rest.JsonObjects
{
    using System;

    /// <summary>
    /// Описывает настройки процесса распознавания лиц для канала.
    /// </summary>
    [Serializable]
    internal class RestFaceRecognitionChannelSettings
    {
        /// <summary>
        /// Возвращает или задает задержку между детектированиями одного и того же лица (секунд).
        /// </summary>
        public int? DelayBetweenSameDetectionsSeconds { get; set; }

        /// <summary>
        /// Возвращает или задает минимальный размер лица.
        /// </summary>
        public Rect? MinObjectSize { get; set; }

        /// <summary>
        /// Возвращает или задает максимальный размер лица.
        /// </summary>
        public Rect? MaxObjectSize { get; set; }

        /// <summary>
        /// Возвращает или задает порог (минимально необходимую для заключения
        /// о неизвестности лица) схожесть лица с лицами списка наблюдения.
        /// </summary>
        public float? UnknownFaceThreshold { get; set; }

        /// <summary>
        /// Возвращает или задает чувствительность детектора лиц.
        /// </summary>
        public FaceDetectorSenstivity? FaceDetectorSenstivity { get; set; }

        /// <summary>
        /// Возвращает или задает карту детектирования.
        /// </summary>
        public byte[,] DetectionMap { get; set; }

        /// <summary>
        /// Возвращает или задает идентификатор информации о БД.
        /// </summary>
        public string DbId { get; set; }

        /// <summary>
        /// Возвращает или задает значение, определяющее распознавать ли закрытые лица.
        /// </summary>
        public bool? RecognizeCoveredFaces { get; set; }

        /// <summary>
        /// Возвращает или задает значение, определяющее распознавать ли повернутые лица.
        /// </summary>
        public bool? RecognizeRotatedFaces { get; set; }
    }
}
