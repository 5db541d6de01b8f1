/*
 * Starts processes and finds running processes by name, optionally only those whose executable
 * sits directly in a given directory. Process objects that are not returned are disposed here, and
 * returned ones belong to the caller.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Gardalor.Util;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class ProcessLocator : ProcessManagerBase
    {
        public override void StartProcess(ProcessStartInfo startInfo)
        {
            if (startInfo == null)
                throw new System.ArgumentNullException(nameof(startInfo));

            // Only the returned handle is disposed; the started process keeps running.
            using (Process.Start(startInfo))
            {
            }
        }


        protected override Process[] FindProcesses(string directory, string processName, bool ignoreDirectory)
        {
            var result = new List<Process>();

            foreach (var process in Process.GetProcessesByName(processName))
            {
                // Marks ownership: finally disposes every process not added to the result,
                // including those skipped by continue.
                var keep = false;
                try
                {
                    if (ignoreDirectory)
                    {
                        result.Add(process);
                        keep = true;
                        continue;
                    }

                    string fileName;
                    try
                    {
                        // MainModule can throw, for example without access rights to the process;
                        // such processes are logged and left out.
                        fileName = process.MainModule.FileName;
                    }
                    catch (System.Exception ex)
                    {
                        AppLog.ExmRWlpQOA(ex, "Failed to get the way to the process");
                        continue;
                    }

                    var processDirectory = Path.GetDirectoryName(fileName);
                    // The match is exact apart from case, so a process in a subdirectory, or a
                    // directory argument with a trailing separator, does not match.
                    if (processDirectory != null &&
                        string.Compare(directory, processDirectory, System.StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        result.Add(process);
                        keep = true;
                    }
                }
                finally
                {
                    if (!keep)
                    {
                        process.Dispose();
                    }
                }
            }

            return result.ToArray();
        }
    }
}
