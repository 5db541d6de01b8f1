/*
 * Reads a process's VmData value from its /proc status file as an extension method on Process.
 * Read or parse errors go to an ErrorReporter and yield 0.
 */
using System;
using System.IO;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal static class ProcessMemoryHelper
    {
        private static ErrorReporter privateMemoryReporter = new ErrorReporter("PrivateMemoryCounter", 30000, false);

        public static long GetPrivateMemoryKb(this System.Diagnostics.Process x)
        {
            try
            {
                var statusFile = File.ReadAllLines(string.Format("/proc/{0}/status", x.Id));
                var vmData = ParseVmData(statusFile);
                // https://www.kernel.org/doc/Documentation/filesystems/proc.txt
                // Since the units are in KB, we'll convert them to MB.
                return vmData/1024;
            }
            catch (Exception ex)
            {
                privateMemoryReporter.ReportError(
                    "Private memory read error",
                    ex,
                    "Error trying to read the value of the private memory.",
                    false);
            }

            return 0;
        }

        private static long ParseVmData(string[] statusLines)
        {
            long vmData = 0;
            var valueIndex = 1;
            var fieldName = "VmData";
            foreach (var line in statusLines)
            {
                // Any line containing VmData is tried, and the first one whose second token parses
                // wins.
                if (line.Contains(fieldName))
                {
                    // For "VmData:\t  204800 kB" the tokens are VmData:, 204800 and kB, so 204800
                    // is parsed and the caller returns 200.
                    var parts = line.Split(new[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries); // to handle the different whitespace delimiters in the status file
                    if (long.TryParse(parts[valueIndex], out vmData))
                        return vmData;
                }
            }
            // Returns 0 when no VmData line parses.
            return 0;
        }
    }
}
