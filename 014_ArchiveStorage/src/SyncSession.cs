using System;
using System.IO;
using Gardalor.RealTimeFrameProviding;
using ArchiveCommon;

namespace ArchiveStorage
{
    internal class SyncSession : ITimeRangePool, IDisposable
    {
        private readonly SyncIntervalFinder intervalFinder;
        private readonly IntervalTracker intervalTracker;
        private readonly Guid archiveId;
        private int lastSaveTicks;

        public SyncSession(Guid archiveId)
        {
            this.archiveId = archiveId;
            intervalFinder = new SyncIntervalFinder();
            // Frames up to 2000 ms apart count as continuous recording.
            intervalTracker = new IntervalTracker(2000.0);
        }


        /// <summary>
        ///     Отмечает время кадра в списке интервалов и периодически сохраняет интервалы в файл.
        /// </summary>
        /// <param name="frame">Кадр.</param>
        public void AddFrame(RawFrameWrapper frame)
        {
            intervalTracker.SetLastCheck(frame.TimeStamp);
            // Saves no more often than every 120000 ms (two minutes) of frames.
            if (TimeHelper.IsTimeElapsed(ref lastSaveTicks, 120000.0))
            {
                SaveIntervals();
            }
        }

        /// <summary>
        ///     Пробуем определить интервал, архив которого мы можем получить из внешнего источника. Также отбрасывает интервалы, попавшие в
        ///     зону давности.
        /// </summary>
        /// <param name="range">Интервал для синхронизации.</param>
        /// <returns>
        ///     true если они были найдены. Также возвращает false, если интервал, архив которого мы можем получать, попал в
        ///     зону давности, и его записывать уже не получится.
        /// </returns>
        public bool TryTakeTimeRange(out ITimeRange range)
        {
            // Works on a copy so the finder runs without holding the tracker's lock.
            var intervales = intervalTracker.GetIntervals();
            DateTime currentTime = DateTime.UtcNow;
            // 45000 ms is handed to the finder as the time limit for this search.
            return intervalFinder.FindSlot(intervales, currentTime, 45000.0, out range);
        }

        /// <summary>
        ///     Возвращает указанный интервал в список интервалов.
        /// </summary>
        /// <param name="range">Интервал.</param>
        public void ReturnTimeRange(ITimeRange range)
        {
            // A range that was taken but not fully fetched goes back and merges with the first
            // interval if it adjoins it.
            intervalTracker.AddSegment(range);
        }

        /// <summary>
        ///     Сохраняет данные в файл.
        /// </summary>
        public void SaveIntervals()
        {
            try
            {
                // A null from serialization reaches the file writer as it is.
                byte[] bytes = intervalTracker.GetChecksum();
                FileHelper.WriteAllBytes(GetIntervalsFilePath(), bytes);
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ex.LogError("Error in Try Save Intervals");
            }
        }

        /// <summary>
        ///     Пробует загрузить данные из файла.
        /// </summary>
        public void LoadIntervals()
        {
            try
            {
                byte[] array = FileHelper.ReadAllBytes(GetIntervalsFilePath());
                if (array != null)
                {
                    intervalTracker.SetChecksum(array);
                }
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ex.LogError("Error in Try Load Intervals");
            }
        }

        /// <summary>
        ///     Освобождает ресурсы.
        /// </summary>
        public void Dispose()
        {
            // Dispose saves the intervals a final time, so data since the last two-minute save is
            // kept.
            SaveIntervals();
        }

        private string GetIntervalsFilePath()
        {
            // One file per archive; "N" format gives 32 hex digits without dashes.
            string filename = archiveId.ToString("N") + ".Uptime";
            return Path.Combine(PathProvider.GetDataDirectory(), "ExternalSync", filename);
        }
    }
}
