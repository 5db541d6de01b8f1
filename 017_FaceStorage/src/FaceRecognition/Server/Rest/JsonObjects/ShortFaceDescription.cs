namespace FaceRecognition.Server.Rest.JsonObjects
{
    using System;
    using Newtonsoft.Json;
    using FaceStorage;

    /// <summary>
    /// Краткое описание записи о лице.
    /// </summary>
    [Serializable]
    [ArchiveQueries.PIvZFiJVCxbvBblq5HLd]
    internal class ShortFaceDescription
    {
        /// <summary>
        /// Возвращает или задает идентификатор записи о лице.
        /// </summary>
        [JsonProperty("id", Order = -1)]
        public Guid Id { get; set; }

        /// <summary>
        /// Возвращает или задает идентификатор внешней системы к которой относится записи о лице.
        /// </summary>
        [JsonProperty("external_sys_id", Order = -1)]
        public string ExternaSyslId { get; set; }

        /// <summary>
        /// Возвращает или задает внешний идентификатор записи о лице.
        /// </summary>
        [JsonProperty("external_id", Order = -1)]
        public string ExternalId { get; set; }

        /// <summary>
        /// Возвращает или задает имя лица.
        /// </summary>
        [JsonProperty("first_name", Order = -1)]
        public string FirstName { get; set; }

        /// <summary>
        /// Возвращает или задает отчество лица.
        /// </summary>
        [JsonProperty("patronymic", Order = -1)]
        public string Patronymic { get; set; }

        /// <summary>
        /// Возвращает или задает фамилия лица.
        /// </summary>
        [JsonProperty("second_name", Order = -1)]
        public string SecondName { get; set; }

        /// <summary>
        /// Возвращает или задает дополнительную информацию о лице.
        /// </summary>
        [JsonProperty("additional_info", Order = -1)]
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// Возвращает или задает время последнего обновления записи о лице (в UTC).
        /// </summary>
        [JsonConverter(typeof(FaceDateTimeConverter))]
        [JsonProperty("modification_time", Order = -1)]
        public DateTime ModificationTimeUtc { get; set; }

        /// <summary>
        /// Возвращает или задает время создания записи о лице (в UTC).
        /// </summary>
        [JsonConverter(typeof(FaceDateTimeConverter))]
        [JsonProperty("creation_time", Order = -1)]
        public DateTime CreationTimeUtc { get; set; }

        /// <summary>
        /// Возвращает или задает значение, определяющее создавать ли запись о новом лице,
        /// если в запросе регистрации не была определена только одна обрабатываемая запись.
        /// </summary>
        [JsonProperty("force")]
        public bool Force { get; set; }
    }
}
