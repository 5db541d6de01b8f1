/*
 * Turns command-line flags into calls to the sc tool. ParseArguments sets the install and
 * uninstall flags, and Run then installs before it uninstalls when both are given. Each step runs
 * one sc process and waits for it. Any exception ends that sequence without a message.
 */
using System;
using System.Diagnostics;

namespace AgentCore
{
    /// <summary>
    /// Runs the Windows sc tool to create, start, stop or delete the service named PriroLor.
    /// </summary>
    public class ServiceInstaller
    {
        readonly string baseDirectory;
        readonly string friendlyName;
        /// <summary>
        /// Only ParseArguments sets these, and only to true. Nothing resets them, so parsing twice
        /// on one instance adds up the flags.
        /// </summary>
        bool install;
        bool uninstall;

        public ServiceInstaller()
        {
            baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            friendlyName = AppDomain.CurrentDomain.FriendlyName;
        }

        public void Run(string[] args)
        {
            ParseArguments(args);

            if (install)
            {
                Install();
            }

            if (uninstall)
            {
                Uninstall();
            }
        }

        /// <summary>
        /// Matches whole arguments exactly and ignores anything else, so with an argument such as
        /// -x nothing is installed or removed.
        /// </summary>
        public void ParseArguments(string[] args)
        {
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "-i":
                    case "-install":
                    case "/install":
                        install = true;
                        break;
                    case "-u":
                    case "-uninstall":
                    case "/uninstall":
                        uninstall = true;
                        break;
                }
            }
        }

        void Install()
        {
            Console.WriteLine("Installation ...");

            try
            {
                using (var process = new Process())
                {
                    process.StartInfo.CreateNoWindow = true;
                    // Shell execution lets the bare name SC be resolved the way a command typed at
                    // a prompt would be.
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    process.StartInfo.FileName = @"SC";
                    // sc expects a space after binpath= and after start=. The image path is joined
                    // by plain concatenation, which relies on the base directory ending in a
                    // separator: a base of C:\svc\ and a friendly name of Agent give
                    // C:\svc\Agent.exe. The quotes keep paths with spaces intact, and start= auto
                    // starts the service at boot.
                    process.StartInfo.Arguments = "create PriroLor binpath= \"" + baseDirectory + friendlyName + ".exe\" start= auto";
                    process.Start();
                    // Waits at most five minutes. If sc is still running then, no exit code is
                    // read and the start step runs anyway.
                    process.WaitForExit(5 * 60 * 1000);
                    if (process.HasExited)
                    {
                        if (process.ExitCode != 0)
                        {
                            Console.WriteLine("Service create error " + process.ExitCode.ToString());
                            // A failed create skips the start attempt.
                            return;
                        }
                    }
                }

                using (var process = new Process())
                {
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    process.StartInfo.FileName = @"SC";
                    // Starting it here means the service runs without waiting for a reboot.
                    process.StartInfo.Arguments = "start PriroLor";
                    process.Start();
                    process.WaitForExit(5 * 60 * 1000);
                    if (process.HasExited)
                    {
                        if (process.ExitCode != 0)
                        {
                            Console.WriteLine("Service start error " + process.ExitCode.ToString());
                        }
                    }
                }
            }
            catch { }
        }

        void Uninstall()
        {
            Console.WriteLine("Deballations ...");
            try
            {
                using (var process = new Process())
                {
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    process.StartInfo.FileName = @"SC";
                    // The stop comes first. If it fails, for example because the service is not
                    // running, the error is only logged and the delete is still tried.
                    process.StartInfo.Arguments = "stop PriroLor";
                    process.Start();
                    process.WaitForExit(5 * 60 * 1000);
                    if (process.HasExited)
                    {
                        if (process.ExitCode != 0)
                        {
                            Console.WriteLine("Service stop error " + process.ExitCode.ToString());
                        }
                    }
                }

                using (var process = new Process())
                {
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    process.StartInfo.FileName = @"SC";
                    process.StartInfo.Arguments = "delete PriroLor";
                    process.Start();
                    process.WaitForExit(5 * 60 * 1000);
                    if (process.HasExited)
                    {
                        if (process.ExitCode != 0)
                        {
                            Console.WriteLine("Service delete error " + process.ExitCode.ToString());
                        }
                    }
                }
            }
            catch { }
        }
    }
}
