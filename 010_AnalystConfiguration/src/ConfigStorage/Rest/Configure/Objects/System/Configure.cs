using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace ConfigStorage.Rest.Configure.Objects.System
{
    /// <summary>
    /// Класс описывающий настройки мониторинга.
    /// </summary>
    [Serializable]
    [AccessRules.ConfigStorageRequest]
    public class RestMonitoringInfoDescription
    {
        /// <summary>
        /// Включено ли соединение с сервером мониторинга.
        /// </summary>
        public bool? MonitoringEnabled { get; set; }

        /// <summary>
        /// Пароль соединения с сервером мониторинга.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Адрес сервера мониторинга.
        /// </summary>
        public string MonitoringUrl { get; set; }

        /// <summary>
        /// При подключении сервера - добавлять в мониторинг автоматически
        /// </summary>
        public bool? MonitoringNewServerEnabled { get; set; }

        /// <summary>
        /// Включить в мониторинг, null - кастомные настройки
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Include)]
        public bool? IncludeAllServers { get; set; }

        /// <summary>
        /// Список выбранных серверов, если IncludeAllServers == false
        /// </summary>
        public List<Guid> ServerIds { get; set; }

        /// <summary>
        /// Период обновления статистики с настроек сервера, сек.
        /// </summary>
        public int MonitoringPushIntervalSeconds { get; set; }

        /// <summary>
        /// Параметры proxy
        /// </summary>
        public RestMonitoringProxySettings ProxySettings { get; set; }
    }

    /// <summary>
    /// Класс описывает настройки proxy мониторинга.
    /// </summary>
    [Serializable]
    [AccessRules.ConfigStorageRequest]
    public class RestMonitoringProxySettings
    {
        /// <summary>
        /// Флаг отправки запросов через сервер (proxy)
        /// </summary>
        public bool? ProxyServerEnabled { get; set; }

        /// <summary>
        /// Идентификатор сервера для отправки proxy запросов
        /// </summary>
        public Guid ProxyServerId { get; set; }
    }
}
