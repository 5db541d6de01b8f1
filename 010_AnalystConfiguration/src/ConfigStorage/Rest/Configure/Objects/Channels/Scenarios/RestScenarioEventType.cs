namespace ConfigStorage.Rest.Configure.Objects.Channels.Scenarios
{
    /// <summary>
    /// Тип события в рамках сценария
    /// </summary>
    internal enum RestScenarioEventType
    {
        /// <summary>
        /// Факт детектирования
        /// </summary>
        MotionFact = 0,
        /// <summary>
        /// Начало детектирования
        /// </summary>
        MotionBegin,
        /// <summary>
        /// Окончание детектирования
        /// </summary>
        MotionEnd,
        /// <summary>
        /// Потеря связи с камерой
        /// </summary>
        CameraLostConnection,
        /// <summary>
        /// Установление связи с камерой
        /// </summary>
        CameraEstablishConnection,
        /// <summary>
        /// Отсутствие связи с камерой
        /// </summary>
        CameraNoConnection,
        /// <summary>
        /// Срабатывание внешнего датчика
        /// </summary>
        CameraInput,
        /// <summary>
        /// Пользовательская тревога
        /// </summary>
        UserAlarm,
        /// <summary>
        /// Обнаружекние лица
        /// </summary>
        FaceDetected,
        /// <summary>
        /// Большое кол-во людей в очереди
        /// </summary>
        LargeNumberOfPeopleInQueue
    }
}
