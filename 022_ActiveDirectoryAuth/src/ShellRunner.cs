using System;
using System.Diagnostics;
using Common.NetCore.Debian.Shell;

namespace ActiveDirectoryAuth
{
    /// <summary>
    /// Support class with methods that can be used in both architecture-dependent and non-dependent libraries.
    /// </summary>
	internal static class ShellRunner
	{
        /// <summary>
        /// Executes a program on the server and waits for it to complete.
        /// </summary>
        /// <param name="programName">Full path to the program file that is used to run it.</param>
        /// <param name="parameters">String of program launch parameters. The parameters are separated by spaces, the path values are taken in quotation marks.</param>
        /// <param name="timeout">Program termination timeout in milliseconds.</param>
        public static void Execute(string programName, string parameters, int timeout = 5000)
        {
            // Runs the program directly without a shell, so the arguments are not expanded by a
            // shell.
            using(var process = new Process())
            {
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                process.StartInfo.FileName = programName;
                process.StartInfo.Arguments = parameters;
                Gardalor.Util.ProcessHelper.BeforeStart?.Invoke(process.StartInfo);

                process.Start();

                // When the wait times out, the process is left running, and disposing it does not
                // kill it.
                if (!process.WaitForExit(timeout))
                {
                    throw new ShellCommandExecutionException("Did not wait for the completion of the team " + programName +
                                                             " With parameters " + parameters);
                }

                // Any nonzero exit code is treated as failure.
                if (process.ExitCode != 0)
                {
                    throw new ShellCommandExecutionException("Command execution " + programName + " With parameters " + parameters +
                                                             " Returned the error code " + process.ExitCode);
                }
            }
        }
    }
}
