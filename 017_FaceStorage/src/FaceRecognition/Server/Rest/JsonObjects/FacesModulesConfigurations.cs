namespace FaceRecognition.Server.Rest.JsonObjects
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Описывает конфигурации модулей Biometrics.
    /// </summary>
    [Serializable]
    [ArchiveQueries.PIvZFiJVCxbvBblq5HLd]
    internal class FacesModulesConfigurations
    {
        /// <summary>
        /// Возвращает или задает конфигурации модулей Biometrics.
        /// </summary>
        [JsonProperty("faces_modules")]
        public IEnumerable<FacesModuleConfiguration> FacesModuleConfigurationsCollection { get; set; }
    }
}
