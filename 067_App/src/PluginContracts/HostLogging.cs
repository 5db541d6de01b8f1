using System;
using AppServices;
using Abstractions;

namespace PluginContracts
{
    /// <summary>
    /// Marker of the licensing services (interfaces and classes the licensing module binds).
    /// </summary>
    public interface ILicenseSource
    {
    }

    /// <summary>
    /// A named log over the host's process log (AppServices.Logger).
    /// </summary>
    public class Logger
    {
        private readonly ComponentLogger _log;

        public Logger(string name)
        {
            _log = AppServices.Logger.GetLogger(name);
        }

        /// <summary>Information line.</summary>
        public void VeK570Na9GU(string message)
        {
            _log.Info(message);
        }

        /// <summary>Error line with the exception.</summary>
        public void f9y57Vlv7Ml(Exception exception, string message)
        {
            _log.Error(exception, message);
        }

        /// <summary>Debug line, written only while debug logging is on.</summary>
        public void Debug(string message)
        {
            if (AppServices.Logger.IsDebugEnabled())
                _log.Info(message);
        }
    }

    /// <summary>
    /// The default log of the server.
    /// </summary>
    public static class HRZZwMJVoybbttf54KUm
    {
        private static readonly Logger Default = new Logger(AppServices.Logger.MainLoggerName);

        public static Logger ODhJVWiU5Iu()
        {
            return Default;
        }
    }

    /// <summary>
    /// Shutdown notifier: the actions given are run when the running host stops (its stop
    /// handlers), or at process exit when no host runs.
    /// </summary>
    public class Pn4Q1LVwr5ZwpjdXt6d
    {
        public void SHA5Mf0pYo7(Action onShutdown)
        {
            if (onShutdown == null)
                throw new ArgumentNullException(nameof(onShutdown));
            var host = AppServices.ServiceHostFactory.GetInstance();
            if (host != null)
                host.GetRequest().AddStopHandler(exitCode => onShutdown());
            else
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => onShutdown();
        }
    }
}
