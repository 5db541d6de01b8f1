/*
 * Collects delay samples and, once per interval, reduces them to whole-millisecond summary figures
 * and notifies subscribers. AddSample appends to a list and asks Timeouts.CheckTimeout whether the
 * interval has passed. If it has, Recalculate computes the figures and clears the list so the next
 * window starts empty, then raises the updated event. The Get methods return the latest figures
 * and are zero before the first calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mp4Boxes
{
    internal class DelayStatistics
    {
        private int? lastCalculation;
        private readonly int calculationInterval;
        private int averageDelay;
        private int maxDelay;
        private int minDelay;
        private int averageDeviation;
        private int sampleCount;
        private int spikeCount;
        private int spikesPerSecond;
        private EventHandler updated;

        private readonly List<double> samples = new List<double>();

        public int GetAverageDelay()
        {
            return averageDelay;
        }

        private void SetAverageDelay(int value)
        {
            averageDelay = value;
        }

        public int GetMaxDelay()
        {
            return maxDelay;
        }

        private void SetMaxDelay(int value)
        {
            maxDelay = value;
        }

        public int GetMinDelay()
        {
            return minDelay;
        }

        private void SetMinDelay(int value)
        {
            minDelay = value;
        }

        public int GetAverageDeviation()
        {
            return averageDeviation;
        }

        private void SetAverageDeviation(int value)
        {
            averageDeviation = value;
        }

        public int GetSampleCount()
        {
            return sampleCount;
        }

        private void SetSampleCount(int value)
        {
            sampleCount = value;
        }

        public int GetSpikeCount()
        {
            return spikeCount;
        }

        private void SetSpikeCount(int value)
        {
            spikeCount = value;
        }

        public int GetSpikesPerSecond()
        {
            return spikesPerSecond;
        }

        private void SetSpikesPerSecond(int value)
        {
            spikesPerSecond = value;
        }

        public int GetCalculationInterval()
        {
            return calculationInterval;
        }

        public DelayStatistics(int calculationInterval = 5000)
        {
            this.calculationInterval = calculationInterval;
        }
        public void AddSample(double interval)
        {
            samples.Add(interval);
            // Recalculate only runs right after a sample was added, so the list is never empty
            // there and Average, Max and Min cannot throw.
            if (Timeouts.CheckTimeout(ref lastCalculation, calculationInterval, false))
            {
                Recalculate();
            }
        }

        private void Recalculate()
        {
            SetSampleCount(samples.Count);
            // Each figure is truncated to int. Average deviation is the mean absolute distance
            // from the already truncated average: samples 10, 20 and 30 give average 20,
            // deviations 10, 0 and 10, and a deviation of 6.
            SetAverageDelay((int)samples.Average());
            SetMaxDelay((int)samples.Max());
            SetMinDelay((int)samples.Min());
            SetAverageDeviation((int)samples.Select((double val) => Math.Abs(val - GetAverageDelay())).Average());

            // A spike is a sample above 90% of the truncated maximum; with samples 10, 20 and 30
            // the threshold is 27 and one sample counts.
            double spikeValue = GetMaxDelay() * 0.9;
            SetSpikeCount(samples.Count((double val) => val > spikeValue));
            // This is integer division: a 5000 ms interval gives divisor 5, so 12 spikes become 2
            // per second. An interval below 1000 ms makes the divisor zero, and the division
            // throws.
            SetSpikesPerSecond(GetSpikeCount() / (calculationInterval / 1000));

            samples.Clear();

            OnUpdated();
        }
        public void AddUpdatedHandler(EventHandler handler)
        {
            EventHandler eventHandler = updated;
            EventHandler eventHandler2;

            // Lock-free add: the combined delegate is stored only if the field still holds the
            // delegate it was built from. Otherwise the loop retries with the newer value.
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, handler);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref updated, value, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }

        public void RemoveUpdatedHandler(EventHandler handler)
        {
            EventHandler eventHandler = updated;
            EventHandler eventHandler2;

            do
            {
                eventHandler2 = eventHandler;
                EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, handler);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref updated, value, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }

        protected virtual void OnUpdated()
        {
            // Copying to a local means a handler removed on another thread between the null check
            // and the call cannot cause a null dereference.
            EventHandler eventHandler = updated;
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }
    }
}
