namespace FaceRecognition.Server.Rest.JsonObjects
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// Описывает конфигурацию модуля Biometrics.
    /// </summary>
    [Serializable]
    [ArchiveQueries.PIvZFiJVCxbvBblq5HLd]
    internal class FacesModuleConfiguration
    {
        /// <summary>
        /// Возвращает или задает имя модуля Biometrics.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Возвращает или задает признак активен ли модуль Biometrics
        /// </summary>
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
    }
}
