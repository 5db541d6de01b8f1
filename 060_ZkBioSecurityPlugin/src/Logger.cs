using System;
using PluginContracts;

namespace ZkBioSecurityPlugin
{
    /// <summary>
    /// The event processor's log: the ZKBioSecurity plug-in's named log.
    /// </summary>
    internal class Logger
    {
        private static readonly Logger Instance = new Logger(new PluginNamedLog("ZKBioSecurity"));
        private readonly PluginNamedLog _log;

        private Logger(PluginNamedLog log)
        {
            _log = log;
        }

        public static Logger GetLogger() => Instance;

        public void Error(string message) => _log.JKJ57BlyxgT(message);

        public void Error(Exception exception, string message) => _log.f9y57Vlv7Ml(exception, message);

        public void Warning(Exception exception, string message) => _log.Ntt57u78P7q(exception, message);

        public void Info(string message) => _log.VeK570Na9GU(message);

        public void Debug(string message) => _log.Ycx57EqdO0J(message);
    }
}
