/*
 * Starts the server process and reacts to its host's lifecycle events. Main loads DebugParams.xml
 * from the application directory and builds a ServerService under a fixed name inside a
 * ServiceHost with a command handler proxy. It registers two handlers and runs the host through
 * ServiceHostFactory with RootModule and the command-line arguments. On an interrupt request the
 * service's name is saved to the instance-name file, if it differs from the fixed name. On a
 * working change, processes matching a fixed list of names are killed and that file is deleted.
 */
using System;
using System.IO;
using System.Text;
using AppServices;
using ServiceHosting;

namespace App.Client
{
    static class ServerBootstrap
    {
        private static void Main()
        {
            Gardalor.DebugParams.Instance = Gardalor.DebugParams.Load(Path.Combine(AppInfo.GetAppDirectory(), "DebugParams.xml"));
            // This literal must match the name that SaveInstanceName compares against; both
            // occurrences must change together.
            var service = new ServerService("GalsaVel");
            var host = new ServiceHost(new CommandHandlerProxy(), service);
            host.AddInterruptRequestedHandler(SaveInstanceName);
            host.AddWorkingChangedHandler(WorkingChanged);
            ServiceHostFactory.Start<RootModule>(host, new StartupArguments(Environment.GetCommandLineArgs(), true)).Run();
        }

        private static void SaveInstanceName(object sender, EventArgs e)
        {
            try
            {
                var worker = (ServiceHost)sender;
                // Ordinal comparison; the default name is never written, so the file exists only
                // for a differently named instance.
                if (String.CompareOrdinal(worker.GetService().GetName(), "GalsaVel") != 0)
                {
                    // The append flag is false, so each write replaces the file with a single
                    // UTF-8 line.
                    using var writer = new StreamWriter(ServerPaths.instanceNameFilePath, false, Encoding.UTF8);
                    writer.WriteLine(worker.GetService().GetName());
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with an empty message and not rethrown, so the interrupt
                // continues.
                Logger.LogException(ex, "");
            }
        }

        private static void WorkingChanged(object sender, EventArgs e)
        {
            var processProvider = ServiceHostFactory.GetServices().GetProcessProvider();
            string[] names =
            {
                UpdaterConstants.GalsaVel,
                UpdaterConstants.BrirarelConfigurator,
                UpdaterConstants.BrirarelArchiveExport,
                UpdaterConstants.BrirarelMigrator,
                UpdaterConstants.BrirarelPlayer,
                UpdaterConstants.GalsaVelConfigurator,
                UpdaterConstants.BrirarelUtils,
                UpdaterConstants.BrirarelAccessConfigurator,
                UpdaterConstants.BrirarelManager,
                UpdaterConstants.BrirarelRtspServer,
                UpdaterConstants.BrirarelLogExport,
                UpdaterConstants.BrirarelArchiveBackupService
            };

            foreach (var name in names)
            {
                try
                {
                    // Each name is queried separately; an exception for one name is swallowed and
                    // the loop moves on to the next.
                    var prcs = processProvider.GetProcesses(new ProcessQuery(name));
                    if (prcs != null)
                    {
                        foreach (var proc in prcs)
                        {
                            try
                            {
                                // Waits up to 60000 milliseconds for each process to exit. If Kill
                                // or the wait throws, Dispose is skipped and the next process is
                                // tried.
                                proc.Kill();
                                proc.WaitForExit(60000);
                                proc.Dispose();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            try
            {
                // Removes the file written by SaveInstanceName; failures are only logged.
                if (File.Exists(ServerPaths.instanceNameFilePath))
                {
                    File.Delete(ServerPaths.instanceNameFilePath);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "");
            }
        }
    }
}
