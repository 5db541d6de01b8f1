/*
 * Turns one zone's activity samples into activity periods, one sample at a time. The caller
 * appends a ZoneSample and then calls UpdateSegments. That method reads only the newest sample,
 * plus the one before it, to open, extend or close the latest period. A period is closed by
 * setting IsMarked. After that it is never extended again, and the next Active sample opens a new
 * period. Points stays empty here and is filled later by the report builder.
 */
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using CommonTools.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Archiving2;
using ActivityReporting;
using static ActivityReporting.ZoneOccupancyBuilder;
using ActivityMonitoring.Common;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace ActivityReporting {
    /// <summary>
    /// One activity reading of a zone at a given time. It is a value type, so list entries are
    /// copies.
    /// </summary>
    public struct ZoneSample {
        public DateTime Time;
        public Activity ZoneActivity;
    }
}
namespace ActivityReporting
{
    public class ZoneTimeline
    {
        public string Label;
        private List<DateTime> arrivalTimes;
        private List<DateTime> departureTimes;
        private List<ZoneSample> samples;
        /// <summary>
        /// Periods built by UpdateSegments. Only the last one can still be changed, and only while
        /// its IsMarked is false.
        /// </summary>
        public List<ActivityPeriod> Segments;
        private List<KeyValuePair<DateTime, int>> points;

        public List<DateTime> ArrivalTimes
        {
            get => arrivalTimes;
            set => arrivalTimes = value;
        }

        public List<DateTime> DepartureTimes
        {
            get => departureTimes;
            set => departureTimes = value;
        }

        public List<ZoneSample> Samples
        {
            get => samples;
            set => samples = value;
        }

        public List<KeyValuePair<DateTime, int>> Points
        {
            get => points;
            set => points = value;
        }

        public ZoneTimeline()
        {
            ArrivalTimes = new List<DateTime>();
            DepartureTimes = new List<DateTime>();
            Samples = new List<ZoneSample>();
            Segments = new List<ActivityPeriod>();
            Points = new List<KeyValuePair<DateTime, int>>();
        }

        /// <summary>
        /// Call this once after each sample is added. Gaps are measured between consecutive
        /// samples, so skipping calls or adding samples out of time order gives different periods.
        /// </summary>
        public void UpdateSegments()
        {
            if (Samples.Count == 0)
            {
                return;
            }

            var last = Samples.Last();

            if (last.ZoneActivity == Activity.Active)
            {
                if (Segments.Count == 0)
                {
                    Segments.Add(new ActivityPeriod
                    {
                        StartTime = last.Time,
                        EndTime = last.Time,
                    });
                    return;
                }

                // A period exists only if an earlier sample was added, so with one call per sample
                // there are at least two samples here.
                var prev = Samples[Samples.Count - 2];
                var gap = last.Time - prev.Time;

                // Example: samples at 10:00:00 and 10:02:00 are 120 s apart. The latest period is
                // closed and a new one starts at 10:02:00, even if the old one was still open.
                if (gap.TotalSeconds >= 120)
                {
                    Segments.Last().IsMarked = true;
                    Segments.Add(new ActivityPeriod()
                    {
                        StartTime = last.Time,
                        EndTime = last.Time,
                        IsMarked = false
                    });
                    return;
                }

                var current = Segments.Last();
                if (current.IsMarked == false)
                {
                    current.EndTime = last.Time;
                    return;
                }

                Segments.Add(new ActivityPeriod
                {
                    StartTime = last.Time,
                    EndTime = last.Time,
                    IsMarked = false,
                });

                return;
            }
            else
            {
                // A non-Active sample within 120 s of the open period's end stretches that period
                // to the sample's time, then closes it. Example: Active at 10:00:00, then Inactive
                // at 10:01:00, gives a period from 10:00:00 to 10:01:00.
                if (Segments.Count > 0)
                {
                    var current = Segments.Last();
                    if (current.IsMarked == false)
                    {
                        var gap = last.Time - current.EndTime;
                        if (gap.TotalSeconds < 120)
                        {
                            current.EndTime = last.Time;
                        }
                    }

                    current.IsMarked = true;
                }
            }
        }
    }
}
