/*
 * Estimates system-wide CPU usage from the total processor time of all processes. GetUsagePercent
 * compares the change in that sum with the wall time elapsed since the previous call. The
 * constructor takes the first baseline, and Dispose does nothing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class TotalCpuCounter : IDisposable
    {
        private DateTime lastSampleTime;
        private double lastProcessorTime;

        private ErrorReporter errorReporter =
            new ErrorReporter("TotalCpuTimeCounter", 30000, false);

        public TotalCpuCounter()
        {
            lastSampleTime = DateTime.UtcNow;
            lastProcessorTime = GetTotalProcessorTime();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Example: the sum grows by 2000 ms over 1000 ms on 4 cores, giving 2000/1000×100/4 = 50.
        /// A process that exits between calls drops out of the sum, so the result can be negative,
        /// and PerformanceProvider treats that as a failed sample.
        /// </summary>
        public double GetUsagePercent()
        {
            var currentTime = DateTime.UtcNow;
            var processorTime = GetTotalProcessorTime();
            var processorTimeDiff = processorTime - lastProcessorTime;
            var timeInSecondsDiff = (currentTime - lastSampleTime).TotalMilliseconds;
            var cpuTotal = processorTimeDiff/timeInSecondsDiff;

            lastSampleTime = currentTime;
            lastProcessorTime = processorTime;

            return cpuTotal *100 / Environment.ProcessorCount;
        }

        private double GetTotalProcessorTime()
        {
            // Starts empty so that the finally block has an array to dispose if GetProcesses
            // throws.
            var processes = Array.Empty<Process>();
            try
            {
                processes = Process.GetProcesses();

                double miliSeconds = 0;

                foreach (var process in processes)
                {
                    // A process can exit during the loop, and reading TotalProcessorTime can then
                    // throw. That process is skipped and the rest of the sum is kept.
                    try
                    {
                        if (!process.HasExited)
                            miliSeconds += process.TotalProcessorTime.TotalMilliseconds;
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    catch (Win32Exception)
                    {
                    }
                }

                return miliSeconds;
            }
            catch (Exception ex)
            {
                // After reporting the error, the method returns 0 as the sum.
                errorReporter.ReportError(
                    "total cpu read error",
                    ex,
                    "Error trying to calculate the processor boot.",
                    false);
            }
            finally
            {
                // Every Process object is disposed, whether or not the sum was completed.
                foreach (var process in processes)
                {
                    process.Dispose();
                }
            }
            return 0;
        }
    }
}
