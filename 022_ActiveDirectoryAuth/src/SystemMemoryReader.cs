/*
 * Reads total and free physical memory from /proc/meminfo into a MemoryStatus in bytes. Free
 * memory is counted as MemFree plus Cached plus Buffers. A missing value or a read failure raises
 * MemoryStatusReadException.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Gardalor.PlatformDependent.PerfomanceCounters.Exceptions;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class SystemMemoryReader : IMemoryReader
    {
        /// <summary>
        /// Each pattern is anchored at the line start and captures the kB number, so Cached does
        /// not match the SwapCached line.
        /// </summary>
        private readonly Regex memTotalRegex = new Regex("^MemTotal:\\s+(\\d+).*kB", RegexOptions.Compiled);
        private readonly Regex memFreeRegex = new Regex("^MemFree:\\s+(\\d+).*kB", RegexOptions.Compiled);
        private readonly Regex cachedRegex = new Regex("^Cached:\\s+(\\d+).*kB", RegexOptions.Compiled);
        private readonly Regex buffersRegex = new Regex("^Buffers:\\s+(\\d+).*kB", RegexOptions.Compiled);

        public IMemoryStatus ReadMemoryStatus()
        {
            var result = new MemoryStatus();
            result.SetTotalBytes(-1);
            // -1 marks a value not yet found; TryParseValue fills these with bytes, not kB.
            long memoryFreeInKbytes = -1;
            long memoryCachedInKbytes = -1;
            long memoryBuffersInKbytes = -1;

            try
            {
                var lines = File.ReadAllLines("/proc/meminfo");
                foreach (var line in lines)
                {
                    long value;
                    // The else-if chain lets one line set at most one value.
                    if(TryParseValue(line, memTotalRegex, out value))
                        result.SetTotalBytes(value);
                    else if(TryParseValue(line, memFreeRegex, out value))
                        memoryFreeInKbytes = value;
                    else if(TryParseValue(line, cachedRegex, out value))
                        memoryCachedInKbytes = value;
                    else if(TryParseValue(line, buffersRegex, out value))
                        memoryBuffersInKbytes = value;
                }
            }
            catch (Exception ex)
            {
                throw new MemoryStatusReadException("Could not get the status of system memory", ex);
            }

            if (result.GetTotalBytes() == -1)
                throw new MemoryStatusReadException("Could not get the value of RAM");

            if (memoryFreeInKbytes == -1 || memoryCachedInKbytes == -1 || memoryBuffersInKbytes == -1)
                throw new MemoryStatusReadException("Could not get the value of free RAM");

            // Example: MemFree 1000 kB, Cached 2000 kB and Buffers 500 kB give 3500 kB, stored as
            // 3584000 bytes.
            result.SetFreeBytes(memoryFreeInKbytes + memoryCachedInKbytes + memoryBuffersInKbytes);

            return result;
        }

        private static long KilobytesToBytes(string kilobytes)
        {
            // Multiplies by 1024: 2048 kB becomes 2097152 bytes.
            return Convert.ToInt64(kilobytes, CultureInfo.InvariantCulture) * 1024;
        }

        private bool TryParseValue(string text, Regex regex, out long bytes)
        {
            bytes = 0;

            var match = regex.Match(text);
            // Group 1 fails when the line does not match, so no separate match check is needed.
            if (match.Groups[1].Success)
            {
                bytes = KilobytesToBytes(match.Groups[1].Value);
                return true;
            }
            return false;
        }
    }
}
