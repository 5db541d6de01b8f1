namespace ConfigStorage.Rest.Configure.Objects.Channels.Scenarios
{
    /// <summary>
    /// Тип действия в рамках сценария
    /// </summary>
    internal enum RestScenarioActionType
    {
        /// <summary>
        /// Включить архивную запись
        /// </summary>
        ArchiveRecordingOn = 0,
        /// <summary>
        /// Выключить архивную запись
        /// </summary>
        ArchiveRecordingOff,
        /// <summary>
        /// Отправить электронное сообщение
        /// </summary>
        SendingEmail,
        /// <summary>
        /// Выполнить обращение к камере
        /// </summary>
        ExecutingCameraOutput,
        /// <summary>
        /// Сгенерировать тревогу
        /// </summary>
        AlarmGeneration,
        /// <summary>
        /// Отправить уведомление
        /// </summary>
        MobilePushMessage
    }
}
