using System;
using Abstractions;
using AppServices;
using PluginContracts;

namespace Diagnostics
{
    /// <summary>
    /// The tampering plug-in's log, set up from its host at Initialize.
    /// </summary>
    internal static class PluginLog
    {
        private static PluginLogger _logger;

        public static void Initialize(IPluginRegistrar host)
        {
            _logger = new PluginLogger(Logger.GetLogger("Tampering"));
        }

        public static PluginLogger GetLogger() => _logger;
    }

    internal class PluginLogger
    {
        private readonly ComponentLogger _logger;

        public PluginLogger(ComponentLogger logger)
        {
            _logger = logger;
        }

        public void Error(Exception exception, string message) => _logger.Error(exception, message);

        public void Debug(string message)
        {
            if (Logger.IsDebugEnabled())
                _logger.Info(message);
        }
    }
}
