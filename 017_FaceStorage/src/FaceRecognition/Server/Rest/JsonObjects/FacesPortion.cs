namespace FaceRecognition.Server.Rest.JsonObjects
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Список записей о лицах.
    /// </summary>
    [Serializable]
    [ArchiveQueries.PIvZFiJVCxbvBblq5HLd]
    internal class FacesPortion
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
        /// Возвращает или задает общее число записей о лицах.
        /// </summary>
        [JsonProperty("total_count")]
        public int TotalCount { get; set; }

        /// <summary>
        /// Возвращает или задает список кратких описаний записей о лицах.
        /// </summary>
        [JsonProperty("faces")]
        public IEnumerable<ShortFaceDescription> Faces { get; set; }
    }
}
