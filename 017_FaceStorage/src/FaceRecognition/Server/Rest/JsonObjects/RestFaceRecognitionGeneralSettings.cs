namespace FaceRecognition.Server.Rest.JsonObjects
{
    using System;

    /// <summary>
    /// Общие настройки процесса распознавания лиц.
    /// </summary>
    [Serializable]
    internal class RestFaceRecognitionGeneralSettings
    {
        /// <summary>
        /// Возвращает или задает настройки подключения к БД.
        /// </summary>
        public RestDatabaseSettings DatabaseSettings { get; set; }
    }
}
