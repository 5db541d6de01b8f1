namespace FaceRecognition.Server.Rest.JsonObjects
{
    using System;

    /// <summary>
    /// Полное описание настроек процесса распознавания лиц.
    /// </summary>
    [Serializable]
    internal class RestCompleteFaceRecognitionSettings
    {
        /// <summary>
        /// Возвращает или задает общие настройки процесса распознавания лиц.
        /// </summary>
        public RestFaceRecognitionGeneralSettings GeneralSettings { get; set; }

        /// <summary>
        /// Возвращает или задает настройки процесса распознавания лиц для канала.
        /// </summary>
        public RestFaceRecognitionChannelSettings ChannelSettings { get; set; }
    }
}
