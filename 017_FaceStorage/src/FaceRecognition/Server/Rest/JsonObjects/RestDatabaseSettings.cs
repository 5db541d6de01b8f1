namespace FaceRecognition.Server.Rest.JsonObjects
{
    using System;

    /// <summary>
    /// Настройки подключения к БД для сервера распознавания лиц.
    /// </summary>
    [Serializable]
    internal class RestDatabaseSettings
    {
        /// <summary>
        /// Возвращает или задает значение, определяющее, является ли база данных выделенной.
        /// </summary>
        public bool? IsDedicated { get; set; }

        /// <summary>
        /// Возвращает или задает IP-адрес базы данных.
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// Возвращает или задает порт базы данных.
        /// </summary>
        public int? Port { get; set; }

        /// <summary>
        /// Возвращает или задает имя пользователя базы данных.
        /// </summary>
        public string User { get; set; }

        /// <summary>
        /// Возвращает или задает пароль базы данных.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Возвращает или задает тип операционной системы, установленной на сервере.
        /// </summary>
        public OSType? OsType { get; set; }
    }
}
