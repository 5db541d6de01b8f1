using System;
using AppServices;
using PluginContracts;

namespace PluginSdk
{
    /// <summary>
    /// The BioStar code's log: timestamped and plain lines, exceptions.
    /// </summary>
    public interface ILogger
    {
        void LogTimestamped(string message);

        void LogPlain(string message);

        void LogExceptionTimestamped(Exception exception, string info);

        void LogText(string message);

        void LogExceptionDetails(Exception exception, string info);

        void LogExceptionInfo(Exception exception, string info);

        string LogPrefix();
    }

    /// <summary>
    /// The host's log factory as the BioStar plug-in asks for it.
    /// </summary>
    public class LoggerFactory
    {
        private readonly PluginLogFactory _logs;

        public LoggerFactory(PluginLogFactory logs)
        {
            _logs = logs;
        }

        public ILogger CreateLogger(string name) => new HostLogger(_logs.GetLog(name));
    }

    /// <summary>
    /// The host's named log behind ILogger: lines go to the server's log under the log's name.
    /// </summary>
    internal class HostLogger : ILogger
    {
        private readonly PluginNamedLog _log;

        public HostLogger(PluginNamedLog log)
        {
            _log = log;
        }

        public void LogTimestamped(string message) => _log.VeK570Na9GU(message);

        public void LogPlain(string message) => _log.VeK570Na9GU(message);

        public void LogExceptionTimestamped(Exception exception, string info) => _log.f9y57Vlv7Ml(exception, info);

        public void LogText(string message) => _log.VeK570Na9GU(message);

        public void LogExceptionDetails(Exception exception, string info) => _log.f9y57Vlv7Ml(exception, info);

        public void LogExceptionInfo(Exception exception, string info) => _log.Ntt57u78P7q(exception, info);

        public string LogPrefix() => _log.Name;
    }

    public static class PluginHostContainerExtensions
    {
        public static LoggerFactory GetLoggerFactory(this IPluginRegistrar host) => new LoggerFactory(host.GetLogFactory());
    }

    /// <summary>
    /// The localisation key of the plug-in's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class KeyFreeResourceAttribute : Attribute
    {
        public KeyFreeResourceAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}

namespace BioStar.Rest.Models
{
    /// <summary>
    /// The other forms under which the BioStar client writes to its log.
    /// </summary>
    internal static class LoggerCalls
    {
        public static void Debug(this PluginSdk.ILogger logger, string message) => logger.LogText(message);

        public static void DebugFormat(this PluginSdk.ILogger logger, string message) => logger.LogText(message);

        public static void Error(this PluginSdk.ILogger logger, Exception exception, string message) => logger.LogExceptionDetails(exception, message);
    }
}
