/*
 * Measures the intervals between successive frame timestamps of one channel and reports them once
 * per clock minute. Each RecordFrame call computes the gap to the previous frame and updates the
 * minimum, the maximum and a set of bucket counters. When the minute of a new timestamp differs
 * from that of the window start, UpdateReport formats a text report and passes it to the channel's
 * ReportWriter, then ResetStatistics clears the counters. All state lives in instance fields that
 * are updated without locking.
 */
using System;
using PluginContracts;
using m7PtxAxH3O98Jrwsbct;

namespace HeatmapTracking
{
    public class FrameRateStatistics
    {
        private readonly string Name;

        /// <summary>
        /// Start of the current reporting window; while it is MinValue no frame has been seen, and
        /// RecordFrame then uses the call only to set the baseline.
        /// </summary>
        private DateTime firstTimeStampUTC = DateTime.MinValue;
        private DateTime prevTimeStampUTC = DateTime.MinValue;
        /// <summary>
        /// Sentinels that the first measured gap replaces; they are restored to these values after
        /// each report.
        /// </summary>
        private int tMin = Int32.MaxValue;
        private int tMax = Int32.MinValue;
        
        /// <summary>
        /// Set to 60 in the constructor and used only as the divisor that turns a window's frame
        /// count into frames per second.
        /// </summary>
        readonly int statisticsUpdateInSeconds;
        private int sumIterations = 0;

        private int t_0_9ms = 0;
        private int t_10_19ms = 0;
        private int t_20_29ms = 0;
        private int t_30_39ms = 0;
        private int t_40_49ms = 0;
        private int t_50_59ms = 0;
        private int t_60_69ms = 0;
        private int t_70_79ms = 0;
        private int t_80_89ms = 0;
        private int t_90_99ms = 0;
        /// <summary>
        /// Counts every gap up to 100 ms, so it overlaps the ten 10 ms buckets above rather than
        /// adding to them.
        /// </summary>
        private int t_0_99ms = 0;
        private int t_100_200ms = 0;
        private int t_201_1000ms = 0;
        private int t_1000ms_plus = 0;

        private int update_Number = 0;

        /// <summary>
        /// Timestamp of the frame that ended the largest gap, printed next to tMax in the report.
        /// </summary>
        private DateTime tMaxUpdateTime = DateTime.MinValue;

        private readonly Guid ChannelID;
        private readonly ReportWriter writer;
        
        public FrameRateStatistics(string name, string channelName, Guid id)
        {
            Name = name;
            writer = ReportWriterFactory.Create(channelName);
            ChannelID = id;
            statisticsUpdateInSeconds = 60;
        }

        public void RecordFrame(DateTime eventTime)
        {
            // Counted before the baseline check, so the very first frame also adds to the window's
            // fps figure.
            sumIterations++;

            if (firstTimeStampUTC == DateTime.MinValue)
            {
                firstTimeStampUTC = eventTime;
                prevTimeStampUTC = eventTime;
                return;
            }

            // The cast drops fractional milliseconds, so a gap of 35.8 ms becomes 35.
            var dt = (int)(eventTime - prevTimeStampUTC).TotalMilliseconds;

            // Zero and negative gaps, as from repeated or out-of-order timestamps, are kept out of
            // the minimum but still reach the maximum and the buckets.
            if (dt < tMin && dt > 0)
                tMin = dt;

            if (dt > tMax)
            {
                tMax = dt;
                tMaxUpdateTime = eventTime;
            }

            // Example: dt = 35 increments t_0_99ms and t_30_39ms; dt = 150 goes to the 101-200 ms
            // branch; dt = 1500 goes to the over 1000 ms branch.
            if (dt <= 100)
            {
                t_0_99ms++;
                if (dt >= 0 && dt <= 9)
                    t_0_9ms++;
                if (dt >= 10 && dt <= 19)
                    t_10_19ms++;
                if (dt >= 20 && dt <= 29)
                    t_20_29ms++;
                if (dt >= 30 && dt <= 39)
                    t_30_39ms++;
                if (dt >= 40 && dt <= 49)
                    t_40_49ms++;
                if (dt >= 50 && dt <= 59)
                    t_50_59ms++;
                if (dt >= 60 && dt <= 69)
                    t_60_69ms++;
                if (dt >= 70 && dt <= 79)
                    t_70_79ms++;
                if (dt >= 80 && dt <= 89)
                    t_80_89ms++;
                if (dt >= 90)
                    t_90_99ms++;
            }
            else if (dt > 100 && dt <= 200)
                t_100_200ms++;
            else if (dt > 200 && dt <= 1000)
                t_201_1000ms++;
            else if (dt > 1000)
                t_1000ms_plus++;
            
            prevTimeStampUTC = eventTime;

            // Only the Minute component is compared, so the window closes on the first frame whose
            // clock minute differs from the window start's, for example 12:01:00.02 after a window
            // begun at 12:00:00.01; that frame is still counted in the closing window.
            if (eventTime.Minute == firstTimeStampUTC.Minute)
                return;

            firstTimeStampUTC = eventTime;

            // The report must be built before ResetStatistics clears the counters it prints.
            UpdateReport();
            ResetStatistics();
        }


        private void UpdateReport()
        {
            // Numbers this instance's reports consecutively and is never reset.
            update_Number++;

            string text = $"ChannelID: {ChannelID}" + Environment.NewLine;
            text += $"Update #{update_Number}" + Environment.NewLine;
            // Divides the window's frame count by 60, so 1500 frames give 25 fps; the time shown
            // comes from the local wall clock, not from the frame timestamps.
            text += $"{Name}: " +
                    $"{DateTime.Now.ToShortTimeString()}" +
                    $" {(double) sumIterations / statisticsUpdateInSeconds} fps" +
                    Environment.NewLine;

            text += $"0-100 ms: {t_0_99ms};  ";
            text += $"{t_0_9ms}, {t_10_19ms}, {t_20_29ms}, ";
            text += $"{t_30_39ms}, {t_40_49ms}, {t_50_59ms}, ";
            text += $"{t_60_69ms}, {t_70_79ms}, {t_80_89ms}, ";
            text += $"{t_90_99ms}" + Environment.NewLine;

            text += $"101-200 ms: {t_100_200ms}" + Environment.NewLine;
            text += $"201-1000 ms: {t_201_1000ms}" + Environment.NewLine;
            text += $">1000 ms: {t_1000ms_plus}" + Environment.NewLine;

            text += $"tMin = {tMin}ms" + Environment.NewLine;
            text += $"tMax = {tMax}ms ({tMaxUpdateTime.ToLocalTime().ToString("HH:mm:ss.fff")})" + Environment.NewLine;

            writer.ReportPerfomance(text);
        }

        private void ResetStatistics()
        {
            // Leaves update_Number and prevTimeStampUTC untouched, so the next gap is still
            // measured from the last recorded frame.
            sumIterations = 0;
            t_0_99ms = 0;
            t_0_9ms = 0;
            t_10_19ms = 0;
            t_20_29ms = 0;
            t_30_39ms = 0;
            t_40_49ms = 0;
            t_50_59ms = 0;
            t_60_69ms = 0;
            t_70_79ms = 0;
            t_80_89ms = 0;
            t_90_99ms = 0;
            t_100_200ms = 0;
            t_201_1000ms = 0;
            t_1000ms_plus = 0;

            tMin = Int32.MaxValue;
            tMax = Int32.MinValue;
        }
    }
}
