namespace FaceRecognition.Server.Rest.JsonObjects
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Список групп лиц.
    /// </summary>
    [Serializable]
    [ArchiveQueries.PIvZFiJVCxbvBblq5HLd]
    internal class FacesGroupsPortion
    {
        /// <summary>
        /// Возвращает или задает смещение порции.
        /// </summary>
        [JsonProperty("offset")]
        public int Offset { get; set; }

        /// <summary>
        /// Возвращает или задает размер порции.
        /// </summary>
        [JsonProperty("portion")]
        public int Portion { get; set; }

        /// <summary>
        /// Возвращает или задает общее число записей о группах лиц.
        /// </summary>
        [JsonProperty("total_count")]
        public int TotalCount { get; set; }

        /// <summary>
        /// Возвращает или задает список кратких описаний записей о группах лиц.
        /// </summary>
        [JsonProperty("groups")]
        public IEnumerable<ShortGroupDescription> Groups { get; set; }
    }
}
