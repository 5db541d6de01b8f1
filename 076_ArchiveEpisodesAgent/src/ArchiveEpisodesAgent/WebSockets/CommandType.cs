namespace ArchiveEpisodesAgent.WebSockets
{
    public enum CommandType
    {
        //обработка запросов, поступивших от WatchPoint

        /// <summary>
        /// авторизация
        /// </summary>
        Authorize = 0,

        /// <summary>
        /// запросить запуск потока с камеры (корректное подключение)
        /// </summary>
        StartMediaStream = 1,

        /// <summary>
        /// закрыть потоки (начиная с получения кадра в видео потоке (штатное окончание) или принятия пакета данных (проиграли весь чанк))
        /// </summary>
        StopMediaStreams = 2,

        /// <summary>
        /// принять сообщение, что WatchPoint еще работает
        /// </summary>
        KeepAlive = 3,
        /// <summary>
        /// получить подтверждение, что было принято сообщение с кадром
        /// в случае, если шлюз не получил сообщение в течении n-секунд - он закрывает видеопотоки камер, которые были запрошены на данном вебсокет подключении.
        /// Интервал отправки/получения сообщений о доставке данных, а так же само пакетное сообщение должны быть параметризуемыми.
        /// Результат выполнения – сообщение о корректной/некорректной обработке запроса
        /// </summary>
        ReceivedMessagesReport = 4,
        /// <summary>
        /// запросить получение событий
        /// </summary>
        SubscribeEvents = 5,
        /// <summary>
        /// запросить закрытие канала получения событий (если канал закрыт – просто проигнорировать запрос).
        /// Если при закрытии подключения канал получения событий остается активным, то закрывать канал получения событий на стороне шлюза
        /// </summary>
        UnsubscribeEvents = 6,
        /// <summary>
        /// создать серверную камеру для видео аналитики с параметрами
        /// </summary>
        CreateVideoAnalyticsServerCamera = 7,
        /// <summary>
        /// выполнить команду плагина с параметрами
        /// </summary>
        ExecutePluginCommand = 8,


        //Шлюз-> SERVICE
        /// <summary>
        /// запросить добавление подключения с заданными параметрами, отличными от значений по умолчанию
        /// </summary>
        TryAddClientConnection = 9,
        /// <summary>
        /// запросить удаление всех подключений
        /// </summary>
        RemoveClientsConnections = 10,
        /// <summary>
        /// обработать запрос
        /// </summary>
        ForceAddClientConnections = 11,


        //SA -> выполнение команд для SmartAssistant
        /// <summary>
        /// отправить сообщение в SA о наличии подключения
        /// </summary>
        StartSmartAssistantConnection = 12,
        /// <summary>
        /// продолжать отправку информации (видеопотоки, события, исторические данные) при соблюдении условий
        /// </summary>
        GetStreamsStatistics = 13,

        /// <summary>
        /// The archive commands use the values 30 and 31, separate from the 0 to 13 range above.
        /// </summary>
        ArchiveEpisodeUpload = 30,

        ArchiveEpisodeDownload = 31
    }
}
