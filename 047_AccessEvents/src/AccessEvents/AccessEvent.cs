using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace AccessEvents
{
    /// <summary>
    /// Событие идентификации.
    /// </summary>
    public class AccessEvent
    {
        /// <summary>
        /// Идентификатор.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Дата и время (локальное).
        /// </summary>
        [JsonProperty(PropertyName = "eventTime")]
        public string EventTime { get; set; }

        /// <summary>
        /// Персональный номер.
        /// </summary>
        [JsonProperty(PropertyName = "pin")]
        public string Pin { get; set; }

        /// <summary>
        /// Имя.
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Фамилия.
        /// </summary>
        [JsonProperty(PropertyName = "lastName")]
        public string LastName { get; set; }

        /// <summary>
        /// Департамент.
        /// </summary>
        [JsonProperty(PropertyName = "deptName")]
        public string DeptName { get; set; }

        /// <summary>
        /// Область.
        /// </summary>
        [JsonProperty(PropertyName = "areaName")]
        public string AreaName { get; set; }

        /// <summary>
        /// Номер карты.
        /// </summary>
        [JsonProperty(PropertyName = "cardNo")]
        public string CardNo { get; set; }

        /// <summary>
        /// Серийный номер устройства.
        /// </summary>
        [JsonProperty(PropertyName = "devSn")]
        public string DevSn { get; set; }

        /// <summary>
        /// Способ идентификации.
        /// </summary>
        [JsonProperty(PropertyName = "verifyModeName")]
        public string VerifyModeName { get; set; }

        /// <summary>
        /// Событие.
        /// </summary>
        [JsonProperty(PropertyName = "eventName")]
        public string EventName { get; set; }

        /// <summary>
        /// Пункт события.
        /// </summary>
        [JsonProperty(PropertyName = "eventPointName")]
        public string EventPointName { get; set; }

        /// <summary>
        /// Считыватель.
        /// </summary>
        [JsonProperty(PropertyName = "readerName")]
        public string ReaderName { get; set; }

        /// <summary>
        /// Зона проверки доступа.
        /// </summary>
        [JsonProperty(PropertyName = "accZone")]
        public string AccZone { get; set; }

        /// <summary>
        /// Имя устройства.
        /// </summary>
        [JsonProperty(PropertyName = "devName")]
        public string DevName { get; set; }

        /// <summary>
        /// Код записи журнала.
        /// </summary>
        [JsonProperty(PropertyName = "logId")]
        public string LogId { get; set; }

        /// <summary>
        /// Номер события.
        /// </summary>
        [JsonProperty(PropertyName = "eventNo")]
        public int EventNo { get; set; }

        /// <summary>
        /// Уровень тревоги.
        /// </summary>
        [JsonProperty(PropertyName = "eventLevel")]
        public string EventLevel { get; set; }

        /// <summary>
        /// Точка прохода.
        /// </summary>
        [JsonProperty(PropertyName = "doorName")]
        public string DoorName { get; set; }
    }
}
