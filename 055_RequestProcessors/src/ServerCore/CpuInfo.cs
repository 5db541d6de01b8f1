using System;
using System.IO;
using System.Linq;

namespace ServerCore
{
    /// <summary>The processor as the machine describes it (Linux /proc/cpuinfo).</summary>
    public class CpuInfo
    {
        /// <summary>The clock rate in MHz (first "cpu MHz" line).</summary>
        public double GetClockRate()
        {
            try
            {
                var line = File.ReadAllLines("/proc/cpuinfo").First(l => l.StartsWith("cpu MHz"));
                return double.Parse(line.Split(':')[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception exception) when (exception is IOException || exception is InvalidOperationException || exception is UnauthorizedAccessException || exception is FormatException)
            {
                throw new Gardalor.PlatformDependent.SystemDeviceInfo.Exceptions.CpuInfoException("The processor clock rate could not be read", exception);
            }
        }
    }
}
