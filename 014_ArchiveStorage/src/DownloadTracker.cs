/*
 * Tracks how far the download of one time range has got, frame by frame, and exposes a state that
 * tells the caller which frames to keep. The state starts by waiting for a key frame later than
 * the last saved frame, and moves to Processed once one arrives. It becomes Completed when a key
 * frame passes the range end, or at once if the range ended before the last saved frame. A frame
 * stamped more than 300 seconds before the previous one marks a loop error.
 */
using System;
using Gardalor.Archiving.ExternalSync;
using Gardalor.RealTimeFrameProviding;
using ArchiveCommon;

namespace ArchiveStorage
{
    /// <summary>
    /// Класс, представления состояния, до которого мы дошли, скачивая видео
    /// При этом считаем состояния для конкретного фрейма
    /// 
    /// События класса:
    /// 1. Загрузить новый фрейм
    /// 2. Получить текущее состояние
    /// </summary>
    internal class DownloadTracker : IDownloadedFrame
    {
        protected DownloadedState state;
        private readonly ITimeRange range;
        private readonly DateTime? lastFrameTime;
        private DateTime loopGuardTime;

        public DownloadedState DownloadState
        {
            get { return state; }
        }

        public ITimeRange Range
        {
            get { return range; }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="range">Искомый интервал</param>
        /// <param name="lastFrameTime">Предыдущий фрейм который мы скачивали</param>
        public DownloadTracker(ITimeRange range, DateTime? lastFrameTime)
        {
            this.range = range;
            this.lastFrameTime = lastFrameTime;
            state = DownloadedState.WaitFirstSuitableIFrame;
            UpdateLoopGuard(this.range.Start);
            // Comparing with a null lastFrameTime gives false, so a fresh download never starts as
            // Completed. For example, a range ending 10:00 and a last frame at 10:05 leave nothing
            // to fetch.
            if(this.range.End < this.lastFrameTime)
            {
                state = DownloadedState.Completed;
            }
        }

        /// <summary>
        /// Сдвинуть дату последнего скачаного фрейма влево
        /// Метод возвращает дату, с которой нужно продолжить скачивание
        /// </summary>
        public DateTime GetDownloadTime()
        {
            DateTime result;
            if (lastFrameTime != null)
            {
                if (lastFrameTime >= range.Start)
                {
                    // The restart point backs off one second so it overlaps the last frame. For
                    // example, a last frame at 12:00:30 gives 12:00:29.
                    result = lastFrameTime.Value.AddSeconds(-1);
                }
                else
                {
                    // The last frame lies before the range, or there is none, so fetching restarts
                    // 15 seconds before the range start. For example, a start of 10:00:00 gives
                    // 09:59:45.
                    result = range.Start.AddSeconds(-15.0);
                }
            }
            else
            {
                result = range.Start.AddSeconds(-15.0);
            }
            return result;
        }

        /// <summary>
        /// Добавить информацию о фрейме
        /// </summary>
        public void ProcessRawFrame(RawFrameWrapper frame)
        {
            
            // A loop error replaces the waiting state, so no Processed follows it. A later key
            // frame past the range end can still turn it into Completed.
            if (frame.TimeStamp < loopGuardTime)
            {
                state = DownloadedState.LoopErrorDetected;
            }
            bool isKeyFrame = frame.IsVideoFrame() && !frame.IsDependentFrame();
           
			if(state == DownloadedState.WaitFirstSuitableIFrame)
            {
                if (isKeyFrame && IsAfterLastFrame(frame.TimeStamp))
                {
                    state = DownloadedState.Processed;
                }
            }
            // This check runs in every state, so Completed can also follow a loop error or a wait
            // that never found a suitable key frame.
            if (isKeyFrame && frame.TimeStamp > range.End)
            {
                state = DownloadedState.Completed;
            }
            // The guard follows every frame, so it moves backward when frames step back by less
            // than 300 seconds.
            UpdateLoopGuard(frame.TimeStamp);
        }

        private bool IsAfterLastFrame(DateTime date)
        {
            if (lastFrameTime == null)
            {
                return true;
            }
            DateTime t1 = date;
            DateTime? t2 = lastFrameTime;
            if (t2 == null)
            {
                return false;
            }
            // The comparison is strict, so a key frame stamped exactly at the last frame time is
            // not accepted.
            return t1 > t2.GetValueOrDefault();
        }

        /// <summary>
        /// Вычисление зоны опасности зацикливания
        /// </summary>
        /// <param name="date">Дата текущего фрейма</param>
        private void UpdateLoopGuard(DateTime date)
        {
            try
            {
                loopGuardTime = date.AddSeconds(-300.0);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // AddSeconds throws when the result would fall before DateTime.MinValue. The guard
                // then falls back to the range start.
                loopGuardTime = range.Start;
                ex.LogError("not the right time time for Calculations of the protection of the protection against loop");
            }
        }
    }
}
