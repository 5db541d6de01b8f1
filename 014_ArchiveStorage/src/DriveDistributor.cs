using Gardalor.NewArchive;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArchiveStorage
{
    /// <summary>
    /// Помогает отслеживать размер и состояние внешних архивов.
    /// </summary>
    internal class DriveDistributor
    {
        /// <summary>
        /// Проверяет, заполнен дисковый архив или нет.
        /// </summary>
        /// <param name="value">Состояние архива.</param>
        /// <param name="updated">Произошло ли недавно какое-либо обновление (чтение или запись) данных в архиве.</param>
        public static bool IsArchiveUsable(TimedFlag value, bool updated = false)
        {
            // A flag counts as usable only while active, and then only if an update was reported
            // or its timestamp is positive; a zero or negative timestamp without an update makes
            // it unusable.
            return value.IsActive && (updated || value.Timestamp > 0L);
        }

        /// <summary>
        /// Формирует список информации о дисках, отсортированный в порядке приоритета записи
        /// на основании информации о <paramref name="unsortedWriters"/> и <paramref name="writersWithStorage"/>.
        /// </summary>
        /// <param name="unsortedWriters">Список потоков записи с информацией о хранилище, приоритет записи для которых еще не определен.</param>
        /// <param name="writersWithStorage">Потоки записи с информацией о хранилище и его свойствах.</param>
        /// <param name="availableSpace">Объект, который считает количество свободного места в байтах.</param>
        public static List<IArchiveStorage> BuildDriveWritePlan(
            List<IArchiveStorage> unsortedWriters,
            List<IArchiveDescriptor> writersWithStorage,
            IOffsetTracker availableSpace)
        {
            double totalRecordingSpace = 0;
            double totalAvaliableSpace = 0;
            double totalEmptySpace = 0;

            // Add throws on a repeated drive id, so each drive may appear only once in
            // unsortedWriters.
            var emptySpaceByDriveId = new Dictionary<Guid, int>();
            foreach (var writer in unsortedWriters)
            {
                totalRecordingSpace += writer.Drive().MaxStorageBytes;
                totalAvaliableSpace += availableSpace.GetOffset(writer.Drive().DriveId);
                // First throws when no descriptor matches the drive id, so every writer needs a
                // matching entry in writersWithStorage.
                var emptySpace = writersWithStorage.First(writerWithStorage => writerWithStorage.ArchiveId() ==
                    writer.Drive().DriveId).GetPriority();
                totalEmptySpace += emptySpace;
                emptySpaceByDriveId.Add(writer.Drive().DriveId, emptySpace);
            }

            var driveInfosForSort = new List<WriterPriority>();
            foreach (var writer in unsortedWriters)
            {
                var driveUuid = writer.Drive().DriveId;
                // Each metric is this drive's share of the total, so ranking is relative to the
                // other drives; for example, 2 TB out of 8 TB gives 0.25.
                var driveSpaceMetricForSort = RatioParts(writer.Drive().MaxStorageBytes, totalRecordingSpace);
                var driveAvaliableMetricForSort = RatioParts(availableSpace.GetOffset(driveUuid), totalAvaliableSpace);
                // Compares this drive's share of the priority total with the average share
                // 1/Count; with 4 drives, a drive is flagged only above 0.25, and only when the
                // total exceeds 1000.
                var isNotEmpty = RatioParts(emptySpaceByDriveId[driveUuid], totalEmptySpace) > RatioParts(totalEmptySpace / unsortedWriters.Count, totalEmptySpace) &&
                    totalEmptySpace > 1000;

                var writerStorageInfo = writersWithStorage.First(writerWithStorage =>
                    writerWithStorage.ArchiveId() == writer.Drive().DriveId);

                var driveInfoForSort = new WriterPriority(writer, writerStorageInfo.IsEnabled(), 
                    driveSpaceMetricForSort, driveAvaliableMetricForSort, isNotEmpty);

                driveInfosForSort.Add(driveInfoForSort);
            }

            // The order comes from WriterPriority's own comparison over enabled state, the two
            // shares and the flag.
            driveInfosForSort.Sort();
            var sortedWriters = driveInfosForSort.Select(driveInfoForSort => driveInfoForSort.GetDrive()).ToList();

            return sortedWriters;
        }

        /// <summary>
        /// Возвращает отношение первого параметра ко второму. Если второй параметр слишком маленький, то процедура возвращает 0.
        /// </summary>
        /// <param name="a">Числитель.</param>
        /// <param name="b">Знаменатель.</param>
        private static double RatioParts(double a, double b)
        {
            // Guards against division by zero or near zero, such as all drives reporting zero, so
            // such metrics become 0 instead of infinity or NaN.
            if (Math.Abs(b) < 1e-9)
            {
                return 0.0;
            }
            return a / b;
        }

        /// <summary>
        /// Возвращает время записанных в архив файлов на диске, обслуживаемого данным потоком записи,
        /// согласно имеющемуся индексу диска и индексу, ведущемуся во время сессии записи.
        /// </summary>
        /// <param name="driveId">Уникальный идентификатор диска.</param>
        /// <param name="driveIndexWriter">Поток записи индекса диска.</param>
        /// <param name="recordingIndexStorage">Хранилище индекса записи.</param>
        public static DateTime GetEarliestDate(Guid driveId, IArchiveRepository driveIndexWriter,
            ITimestampRegistry recordingIndexStorage)
        {
            DateTime driveIndexTime;
            if (!recordingIndexStorage.TryGetTimestamp(driveId, out driveIndexTime))
            {
                driveIndexTime = DateTime.MinValue;
            }
            DateTime driveRecordingTime;
            if (!driveIndexWriter.TryGetTimestamp(driveId, out driveRecordingTime))
            {
                driveRecordingTime = DateTime.MinValue;
            }

            // DateTime.MinValue marks a missing timestamp, so when one source is missing the other
            // is returned without comparison.
            if (driveIndexTime == DateTime.MinValue)
            {
                return driveRecordingTime;
            }
            if (driveRecordingTime == DateTime.MinValue)
            {
                return driveIndexTime;
            }

            // GetEarliest may return null; the method then falls back to MinValue, the same marker
            // used for "unknown".
            var resultTime = ArchiveCommon.TimeHelper.MinTime(driveIndexTime, driveRecordingTime);
            if (resultTime != null)
            {
                return (DateTime)resultTime;
            }

            return DateTime.MinValue;
        }
    }
}
