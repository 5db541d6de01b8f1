/*
 * Wraps another stream, forwards every member to it unchanged and times each Read call. Each Read
 * records its elapsed milliseconds into a DelayStatistics with a 5000 ms window. Whenever that
 * object recalculates, it raises an event, which this class turns into one warning log line with
 * all the figures. Writes, seeks and flushes pass through without timing.
 */
using System;
using System.IO;

namespace Mp4Boxes
{
    internal class DelayMeasuringStream : Stream
    {
        private readonly Stream source;
        /// <summary>
        /// With a 5000 ms window, spikes per second are averaged over 5 seconds.
        /// </summary>
        private readonly DelayStatistics statistics = new DelayStatistics(5000);

        public DelayMeasuringStream(Stream source)
        {
            this.source = source;
            statistics.AddUpdatedHandler(OnStatisticsUpdated);
        }

        private void OnStatisticsUpdated(object sender, EventArgs e)
        {
            // The figures are read back inside the same Recalculate call that just set them,
            // before the sample list is used again.
            LogHelper.LogWarning(string.Format("Statistic: MaxDelay = {0} ms,\tAverageDelay = {1} ms,\tMinDelay = {2},\tAverageDeviation = {3} ms,\tSpikesCount = {4},\tSpikesPerSecond = {5},\tSize = {6} elements,\tGathering time = {7} ms", new object[] { statistics.GetMaxDelay(), statistics.GetAverageDelay(), statistics.GetMinDelay(), statistics.GetAverageDeviation(), statistics.GetSpikeCount(), statistics.GetSpikesPerSecond(), statistics.GetSampleCount(), statistics.GetCalculationInterval() }));
        }

        public override void Flush()
        {
            source.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return source.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            source.SetLength(value);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Environment.TickCount counts milliseconds as an int.
            int tickCount = Environment.TickCount;
            try
            {
                return source.Read(buffer, offset, count);
            }
            finally
            {
                // Recording in finally means a Read that throws still adds its time as a sample.
                // Math.Abs keeps the sample non-negative even when the int difference comes out
                // negative.
                statistics.AddSample(Math.Abs(Environment.TickCount - tickCount));
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            source.Write(buffer, offset, count);
        }

        public override bool CanRead
        {
            get
            {
                return source.CanRead;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return source.CanSeek;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return source.CanWrite;
            }
        }

        public override long Length
        {
            get
            {
                return source.Length;
            }
        }

        public override long Position
        {
            get
            {
                return source.Position;
            }
            set
            {
                source.Position = value;
            }
        }
    }
}
