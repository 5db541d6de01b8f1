using System;
using AppServices;

namespace AccessRules
{
    /// <summary>
    /// A named log; writes through the host's component logger of the same name.
    /// </summary>
    [Serializable]

    public class Logger
    {
        public void LogError(Exception ex, string application, object arg2) { _log.Error(ex, application + " " + Convert.ToString(arg2)); }
        private readonly Abstractions.ComponentLogger _log;

        public Logger(string name)
        {
            Name = name;
            _log = AppServices.Logger.GetLogger(name);
        }

        public string Name { get; }

        public void Write(string message) { _log.Info(message); }
        public void Trace(string message) { if (AppServices.Logger.IsDebugEnabled()) _log.Info(message); }
        public void Verbose(string message) { Trace(message); }
        public void WriteDebug(string message) { Trace(message); }
        public void Debug(string message) { Trace(message); }
        public void Info(string message) { _log.Info(message); }
        public void Information(string message) { _log.Info(message); }
        public void Warn(string message) { _log.Warn(message); }
        public void Warning(string message) { _log.Warn(message); }
        public void AddError(string message) { _log.Error(message); }
        public void AddException(Exception exception, string message) { _log.Error(exception, message); }
        public void Error(string message) { _log.Error(message); }
        public void LogError(Exception exception, string message) { _log.Error(exception, message); }
        public void Error(Exception exception, string message) { _log.Error(exception, message); }
    }
}
