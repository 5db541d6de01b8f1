/*
 * Supplies a StreamWorker that runs in the foreground of a console process, and reads a named
 * service's status through ServiceController. ConsoleDaemon raises Started when started and then
 * keeps the starting thread in ThreadUtils.SleepSmart. Stopped is raised from Ctrl+C or process
 * exit, not from Stop.
 */
using System;
using System.ServiceProcess;
using Gardalor.PlatformDependent.Daemon.Exceptions;
using Gardalor.Util;
using JetBrains.Annotations;

namespace ActiveDirectoryAuth
{
    internal class WindowsServiceProvider : StreamFactory
    {
        [NotNull]
        public StreamWorker CreateDaemon(ConnectionInfo connectionInfo)
        {
            return new ConsoleDaemon(connectionInfo);
        }

        public ServiceControllerStatus GetServiceStatus(string serviceName)
        {
            try
            {
                ServiceController controller = new ServiceController { ServiceName = serviceName };
                return controller.Status;
            }
            catch (Exception e)
            {
                // Any failure, including ServiceController's InvalidOperationException for an
                // unknown name, is rethrown as DaemonNotFoundException wrapping the original.
                throw new DaemonNotFoundException(string.Empty, e);
            }
        }

        private class ConsoleDaemon : StreamWorker
        {
            private ConnectionInfo _connectionInfo;
            private EventHandler _started;
            private EventHandler _stopped;

            public ConsoleDaemon(ConnectionInfo connectionInfo)
            {
                _connectionInfo = connectionInfo;
                Console.CancelKeyPress += OnCancelKeyPress;
                AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
            }

            event EventHandler StreamWorker.Started
            {
                add => _started += value;
                remove => _started -= value;
            }

            event EventHandler StreamWorker.Stopped
            {
                add => _stopped += value;
                remove => _stopped -= value;
            }

            event EventHandler StreamWorker.Paused
            {
                // Handlers for Paused and Continued are discarded, so these events never fire.
                add { }
                remove { }
            }

            event EventHandler StreamWorker.Continued
            {
                add { }
                remove { }
            }

            void StreamWorker.Start()
            {
                // Invoked without a null check, so a Started handler must be attached before
                // Start; otherwise this throws NullReferenceException.
                _started.Invoke(this, null);
                ThreadUtils.SleepSmart(-1);
            }

            void StreamWorker.Stop()
            {
            }

            private void OnCancelKeyPress(object sender, ConsoleCancelEventArgs args)
            {
                // Cancel is not set here, so unless a Stopped handler sets it, Ctrl+C still ends
                // the process.
                _stopped?.Invoke(sender, args);
            }

            private void OnProcessExit(object sender, EventArgs args)
            {
                _stopped?.Invoke(sender, args);
            }
        }
    }
}
