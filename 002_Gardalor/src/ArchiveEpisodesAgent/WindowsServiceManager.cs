/*
 * Installs or removes the application as a Windows service by running the sc command-line tool.
 * Start first turns the arguments into two flags, then installs (create, then start) and/or
 * uninstalls (stop, then delete). Each sc call runs hidden and is waited on for up to five
 * minutes. A non-zero exit code is printed to the console.
 */
using System;
using System.Diagnostics;

namespace ArchiveEpisodesAgent
{
    public class WindowsServiceManager
    {
        /// <summary>
        /// Service name passed to every sc call.
        /// </summary>
        private const string ServiceName = "PriroLor";
        private readonly string _currentAppLocation;
        private readonly string _currentProcessName;
        
        private bool _install;
        private bool _uninstall;
        
        public WindowsServiceManager()
        {
            _currentAppLocation = AppDomain.CurrentDomain.BaseDirectory;
            _currentProcessName = AppDomain.CurrentDomain.FriendlyName;
        }
        
        public void Start(string[] args)
        {
            // Both flags are set before any action runs. When both are present, install runs first
            // and uninstall second.
            ProcessLineCommandArgs(args);

            if (_install)
            {
                InstallService();
            }

            if (_uninstall)
            {
                DeleteService();
            }
        }
            
        /// <summary>
        /// Matching is exact and case-sensitive. Unknown arguments are ignored, and repeats just
        /// set the same flag again.
        /// </summary>
        public void ProcessLineCommandArgs(string[] args)
        {
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "-i":
                    case "-install":
                    case "/install":
                        _install = true;    
                        break;
                    case "-u":
                    case "-uninstall":
                    case "/uninstall":
                        _uninstall = true;    
                        break;
                }
            }
        }
        
        private void InstallService()
        {
            Console.WriteLine("Installation ...");
            // Any exception, such as sc failing to launch, ends the install with no message.
            try
            {
                using (var process = new Process())
                {
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    process.StartInfo.FileName = "SC";
                    // The binary path is the base directory, which normally ends in a separator,
                    // joined directly with the friendly name plus ".exe". "start= auto" makes the
                    // service start with the system, and sc syntax needs the space after each
                    // "name=".
                    process.StartInfo.Arguments = $"create {ServiceName} binpath= \"{_currentAppLocation}{_currentProcessName}.exe\" start= auto";
                    process.Start();
                    // Waits at most 300000 ms (five minutes). If sc is still running then,
                    // HasExited is false and no error is printed.
                    process.WaitForExit(300000);
                    if (process.HasExited && (process.ExitCode != 0))
                    {
                        Console.WriteLine("Service create error " + process.ExitCode);
                        // A failed create skips the start step.
                        return;
                    }
                }
                
                using (var process = new Process())
                {
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    process.StartInfo.FileName = "SC";
                    process.StartInfo.Arguments = $"start {ServiceName}";
                    process.Start();
                    process.WaitForExit(300000);
                    if (process.HasExited && (process.ExitCode != 0))
                    {
                        Console.WriteLine("Service start error " + process.ExitCode);
                    }
                }
            }
            catch
            {
            }
        }
        
        private void DeleteService()
        {
            Console.WriteLine("Deballations ...");
            try
            {
                using (var process = new Process())
                {
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    process.StartInfo.FileName = "SC";
                    process.StartInfo.Arguments = $"stop {ServiceName}";
                    process.Start();
                    process.WaitForExit(300000);
                    // A failed stop is only printed; the delete step still runs.
                    if (process.HasExited && (process.ExitCode != 0))
                    {
                        Console.WriteLine("Service stop error " + process.ExitCode);
                    }
                }
                
                using (var process = new Process())
                {
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    process.StartInfo.FileName = "SC";
                    process.StartInfo.Arguments = $"delete {ServiceName}";
                    process.Start();
                    process.WaitForExit(300000);
                    if (process.HasExited && (process.ExitCode != 0))
                    {
                        Console.WriteLine("Service delete error " + process.ExitCode);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
