namespace Gardalor.NewArchive
{
    /// <summary>
    /// Тип события архива.
    /// </summary>
    internal enum EventType
    {
        /// <summary>
        /// Записано событие открытия файла.
        /// </summary>
        Open,

        /// <summary>
        /// Записано событие закрытия файла.
        /// </summary>
        Close
    }

    /// <summary>
    /// Статусы чтения файла
    /// </summary>
    internal enum FileReadingStatuses
    {
        /// <summary>
        /// Успешно закончили чтение файла
        /// </summary>
        Success,

        /// <summary>
        /// Дошли до конца файла
        /// </summary>
        ReachEndOfFile,

        /// <summary>
        /// Возникла ошибка чтения файла
        /// </summary>
        ReadErrorOccured,

        /// <summary>
        /// Необходимые данные не найдены
        /// </summary>
        NeedDependens
    }

    /// <summary>
    /// Статусы файла
    /// </summary>
    internal enum FileStatuses
    {
        /// <summary>
        /// Открыт для записи (в файл пишут) и чтения
        /// </summary>
        WritingAndReading,

        /// <summary>
        /// Открыт только на чтение
        /// </summary>
        Reading,

        /// <summary>
        /// Ожидает удаления
        /// </summary>
        WaitingDeletion
    }

    /// <summary>
    /// Класс определяет статус записи файла в потоке.
    /// </summary>
    [System.Flags]
    internal enum WritingStatuses
    {
        /// <summary>
        /// Успешно добавлено в файл.
        /// </summary>
        Success = 0,

        /// <summary>
        /// Не удалось добавить в файл, так как он закрыт.
        /// </summary>
        FileAlreadyClosedForWriting = 1,

        /// <summary>
        /// Не удалось добавить в файл, так как изменилось смещение относительно опорного времени.
        /// </summary>
        AbnormalTimeOffset = 2,

        /// <summary>
        /// Запись пропущена
        /// </summary>
        Skipped = 4,
    }
}
