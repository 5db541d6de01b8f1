/*
 * Measures this process's CPU share, private memory and thread count between successive TakeSample
 * calls. The first interval starts from the baseline taken at construction.
 */
using System;
using System.Diagnostics;
using PluginTools;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class ProcessCpuCounter : IDisposable
    {
        private readonly Process process;
        private TimeSpan lastProcessorTime;
        private DateTime lastSampleTime;

        public ProcessCpuCounter()
        {
            process = Process.GetCurrentProcess();
            lastProcessorTime = process.TotalProcessorTime;
            lastSampleTime = DateTime.UtcNow;
        }

        public void Dispose()
        {
            process.Dispose();
        }

        public ProcessSample TakeSample()
        {
            // Refresh so that TotalProcessorTime and Threads reflect the current state rather than
            // cached values.
            process.Refresh();
            var currentTotalProcessorTime = process.TotalProcessorTime;
            var currentDateTime = DateTime.UtcNow;

            // CPU time over wall time, spread over all cores: 500 ms of CPU in 1000 ms on 4 cores
            // gives 500/1000×100/4 = 12.5.
            var cpuLoad = ((currentTotalProcessorTime - lastProcessorTime).TotalMilliseconds / (currentDateTime - lastSampleTime).TotalMilliseconds * 100) / Environment.ProcessorCount;

            lastProcessorTime = currentTotalProcessorTime;
            lastSampleTime = currentDateTime;
        
            var totalCpuLoad = RangeHelper<double>.Clamp(cpuLoad, 0, 100);

            var workingSet = process.GetPrivateMemoryKb();
            var theadCount = process.Threads.Count;
            return new ProcessSample(totalCpuLoad, workingSet, theadCount);
        }
    }
}
