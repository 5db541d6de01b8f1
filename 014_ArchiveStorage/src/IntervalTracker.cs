/*
 * Keeps a list of time spans covered by frames, guarded by one lock, and turns it into XML bytes
 * and back. Each frame timestamp either extends the last span or opens a new single-point span,
 * depending on a tolerance. AddSegment merges a span handed back from outside into the first
 * stored span. GetChecksum and SetChecksum are the serialize and restore pair that SyncSession
 * uses to save the list to a file and load it again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Gardalor.Archiving.ExternalSync;
using ArchiveCommon;

namespace ArchiveStorage
{
    /// <summary>
    ///     Класс, хранящий интервалы, которые необходимо синхронизировать с внешним источником.
    /// </summary>
    /// <remarks>
    ///     Предполагается, что интервалы будут добавляться в порядке возрастания. То есть
    ///     следующий интервал не может начинаться раньше, чем начался последний.
    /// </remarks>
    internal class IntervalTracker : ISegmentIndex
    {
        private readonly List<SyncInterval> intervals;

        private readonly object syncRoot = new object();

        /// <summary>
        /// This is the gap tolerance. SyncSession passes 2000, so a frame up to 2 seconds after the
        /// last span's end extends that span.
        /// </summary>
        private readonly TimeSpan maxOverwrite;


        /// <summary>
        ///     Создаёт экземпляр.
        /// </summary>
        /// <param name="maxOverwriteMilliseconds">Максимальный размер перезаписываемого интервала.</param>
        public IntervalTracker(double maxOverwriteMilliseconds)
        {
            maxOverwrite = TimeSpan.FromMilliseconds(maxOverwriteMilliseconds);
            intervals = new List<SyncInterval>();
        }

        /// <summary>
        ///     Информирует об обработанном кадре. В зависимости от его значения таймстемпа будет либо создан новый интервал,
        ///     или расширен последний из текущих.
        /// </summary>
        /// <param name="timestamp">Таймстемп кадра.</param>
        public void SetLastCheck(DateTime timestamp)
        {
            lock (syncRoot)
            {
                if (intervals.Count == 0)
                {
                    AddPoint(timestamp);
                }
                else
                {
                    SyncInterval syncInterval = intervals.Last();
                    // With a 2 s tolerance and a last span of 10:00:00 to 10:05:00: 10:05:01
                    // extends the end; 10:05:03 appends a new span; 09:59:59 and anything inside
                    // the span change nothing; 09:59:57 appends a new span after the last one.
                    bool isBefore = timestamp < syncInterval.Start - maxOverwrite;
                    bool isAfter = timestamp > syncInterval.End + maxOverwrite;
                    bool extendsEnd = timestamp > syncInterval.End && timestamp <= syncInterval.End + maxOverwrite;

                    if (isBefore || isAfter)
                    {
                        AddPoint(timestamp);
                    }
                    else if (extendsEnd)
                    {
                        SetBounds(syncInterval, syncInterval.Start, timestamp);
                    }
                }
            }
        }

        /// <summary>
        ///     Возвращает копию списка интервалов.
        /// </summary>
        public List<ITimeRange> GetIntervals()
        {
            lock (syncRoot)
            {
                // Cast produces a new list, but its items are the same SyncInterval objects that
                // are stored, so the caller shares them.
                return intervals.Cast<ITimeRange>().ToList<ITimeRange>();
            }
        }

        /// <summary>
        ///     Присоединяет представленный интервал к первому хранимому интервалу, если они смежны.
        /// </summary>
        public void AddSegment(ITimeRange range)
        {
            lock (syncRoot)
            {
                if (intervals.Count != 0)
                {
                    // Only the first span is considered, and the ends must match exactly. A range
                    // that touches neither end is not stored.
                    SyncInterval syncInterval = intervals.First();
                    bool adjoinsStart = syncInterval.Start == range.End;
                    bool adjoinsEnd = syncInterval.End == range.Start;
                    // For example, with a first span of 10:00 to 10:10, a returned 09:50 to 10:00
                    // widens it to 09:50 to 10:10. A returned 10:10 to 10:20 widens it to 10:00 to
                    // 10:20.
                    if (adjoinsStart)
                    {
                        SetBounds(syncInterval, range.Start, syncInterval.End);
                    }
                    else if (adjoinsEnd)
                    {
                        SetBounds(syncInterval, syncInterval.Start, range.End);
                        // If the widened first span now reaches the second span's start, the
                        // second is stretched back to the first span's start and the first is
                        // removed, so the two merge into one.
                        if (intervals.Count > 1)
                        {
                            SyncInterval syncInterval2 = intervals[intervals.FindIndex((SyncInterval x) => x == syncInterval) + 1];
                            if (syncInterval2.Start == range.End)
                            {
                                SetBounds(syncInterval2, syncInterval.Start, syncInterval2.End);
                                intervals.Remove(syncInterval);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Сериализует объект в байты.
        /// </summary>
        public byte[] GetChecksum()
        {
            byte[] result = null;
            try
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<SyncInterval>));
                    // Only the write runs under the lock, so the list cannot change while it is
                    // being serialized.
                    lock (syncRoot)
                    {
                        xmlSerializer.Serialize(memoryStream, intervals);
                    }
                    result = memoryStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                ex.LogError("usdhduihsudhsu");
            }
            // The result is null if serialization failed; the error is logged, not thrown.
            return result;
        }

        /// <summary>
        ///     Десериализует байты в данные, хранящиеся в объекте.
        /// </summary>
        public void SetChecksum(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            try
            {
                using (MemoryStream input = new MemoryStream(data))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<SyncInterval>));
                    // Deserialization runs outside the lock. Malformed bytes are logged and leave
                    // the current intervals unchanged.
                    List<SyncInterval> list = (List<SyncInterval>)xmlSerializer.Deserialize(input);
                    lock (syncRoot)
                    {
                        if (list != null)
                        {
                            ReplaceIntervals(list);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.LogError("kwddkwkdlwkdlk");
            }
        }

        /// <summary>
        ///     Устанавливает значения в объект, из указанного массива.
        /// </summary>
        protected void ReplaceIntervals(List<SyncInterval> newIntervals)
        {
            if (newIntervals == null)
            {
                throw new ArgumentNullException("intervals");
            }
            // The lock is re-entrant, so taking it again when called from SetChecksum does not
            // block. Clear and AddRange run together under it, so readers never see a half-filled
            // list.
            lock (syncRoot)
            {
                intervals.Clear();
                intervals.AddRange(newIntervals);
            }
        }

        /// <summary>
        /// A new span starts as a single point, and later timestamps stretch its end.
        /// </summary>
        private void AddPoint(DateTime timestamp)
        {
            AddInterval(timestamp, timestamp);
        }

        private void AddInterval(DateTime start, DateTime end)
        {
            intervals.Add(new SyncInterval(start, end));
        }

        private static void SetBounds(SyncInterval interval, DateTime start, DateTime end)
        {
            interval.Set(start, end);
        }
    }
}
