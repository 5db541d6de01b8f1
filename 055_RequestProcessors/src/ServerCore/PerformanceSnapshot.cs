using System;
using System.IO;
using System.Linq;

namespace ServerCore
{
    /// <summary>The machine's memory and processor load as read now (Linux /proc).</summary>
    public class PerformanceSnapshot
    {
        /// <summary>The physical memory (MemTotal of /proc/meminfo).</summary>
        public MemoryStatus GetMemoryStatus()
        {
            try
            {
                var line = File.ReadAllLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));
                return new MemoryStatus { TotalPhysicalMemory = ulong.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) * 1024 };
            }
            catch (Exception exception) when (exception is IOException || exception is InvalidOperationException || exception is UnauthorizedAccessException || exception is FormatException)
            {
                throw new Gardalor.PlatformDependent.PerfomanceCounters.Exceptions.MemoryStatusReadException("The memory status could not be read", exception);
            }
        }

        /// <summary>The processor load over the last minute (load average of /proc/loadavg per core), in percent.</summary>
        public double GetCpuLoadPercent()
        {
            try
            {
                var load = double.Parse(File.ReadAllText("/proc/loadavg").Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
                return Math.Min(100.0, load * 100.0 / Environment.ProcessorCount);
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is FormatException)
            {
                return 0;
            }
        }
    }
}
