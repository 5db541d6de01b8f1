namespace FaceRecognition.Server.Rest.JsonObjects
{
    using System;
    using Newtonsoft.Json;
    using FaceStorage;

    /// <summary>
    /// Краткое описание записи о группе лиц.
    /// </summary>
    [Serializable]
    [ArchiveQueries.PIvZFiJVCxbvBblq5HLd]
    internal class ShortGroupDescription
    {
        /// <summary>
        /// Возвращает или задает идентификатор записи о группе лиц.
        /// </summary>
        [JsonProperty("id", Order = -1)]
        public Guid Id { get; set; }

        /// <summary>
        /// Возвращает или задает внешний идентификатор записи о группе лиц.
        /// </summary>
        [JsonProperty("external_id", Order = -1)]
        public string ExternalId { get; set; }

        /// <summary>
        /// Возвращает или задает имя записи о группе лиц.
        /// </summary>
        [JsonProperty("name", Order = -1)]
        public string Name { get; set; }

        /// <summary>
        /// Возвращает или задает значение, определяющее является ли группа перехватывающей.
        /// </summary>
        [JsonProperty("intercept", Order = -1)]
        public bool? Intercept { get; set; }

        /// <summary>
        /// Возвращает или задает время последнего обновления записи о группе лиц (в UTC).
        /// </summary>
        [JsonProperty("modification_time", Order = -1)]
        [JsonConverter(typeof(FaceDateTimeConverter))]
        public DateTime ModificationTimeUtc { get; set; }

        /// <summary>
        /// Возвращает или задает идентификатор внешней системы к которой относится группа лиц.
        /// </summary>
        [JsonProperty("external_sys_id", Order = -1)]
        public string ExternalSysId { get; set; }
    }
}
