/*
 * Run enforces a single instance or labels the console, depending on the sign of the instance
 * number. A negative number looks up processes by application name and exits with code 0 if more
 * than one is found. A zero or positive number sets the console title instead.
 */
namespace App.Client {
    using System;
    using System.Diagnostics;

    using Abstractions;
    using AppServices;

    internal class InstanceGuard {
        private readonly ProcessProvider processProvider;

        private readonly int instanceNumber;

        private readonly ComponentLogger logger;

        public InstanceGuard(ProcessProvider processProvider, int instanceNumber, ComponentLogger logger) {
            this.processProvider = processProvider;
            this.instanceNumber = instanceNumber;
            this.logger = logger;
        }

        public void Run() {
            if (this.instanceNumber < 0) {
                this.CloseIfAlreadyRunning();
            }
            else {
                this.SetConsoleTitle();
            }
        }

        private void SetConsoleTitle() {
            // For instance 3, the title becomes the application name followed by "_Instance_3".
            string title = string.Format("{0}_Instance_{1}", AppInfo.GetApplicationName(), this.instanceNumber);
            // Setting Console.Title can throw, for example when no console is attached. The
            // failure is logged rather than propagated.
            try {
                Console.Title = title;
            }
            catch (Exception exception) {
                this.logger.Error(exception, "Could not change title on " + title);
            }
        }

        private void CloseIfAlreadyRunning() {
            Process[] processesByName = this.processProvider.GetProcesses(new ProcessQuery(AppInfo.GetApplicationName()));
            // A single match is tolerated; exit needs two or more.
            if (processesByName != null && processesByName.Length > 1) {
                this.logger.Info("Close the application, becauseAn already running application has been detected.");
                ApplicationControl.Exit(0);
            }
        }
    }
}
