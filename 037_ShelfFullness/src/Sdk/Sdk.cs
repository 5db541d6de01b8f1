using System;
using AppServices;
using Abstractions;
using PluginContracts;

namespace ShelfFullness.Sdk
{
    /// <summary>
    /// Marks a class a plug-in stores in its settings or sends with its events.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
    public sealed class PluginSerializableAttribute : Attribute
    {
    }

    public interface ILogger
    {
        void Info(string message);

        void Warning(string message);

        void Error(Exception exception, string message);
    }

    public interface ILoggerFactory
    {
        ILogger CreateLogger(string name);
    }

    public static class PluginContextExtensions
    {
        /// <summary>
        /// Plug-in loggers write to the server's log under their own name.
        /// </summary>
        public static ILoggerFactory GetLoggerFactory(this IPluginRegistrar host)
        {
            return new ServerLoggerFactory();
        }

        private sealed class ServerLoggerFactory : ILoggerFactory
        {
            public ILogger CreateLogger(string name)
            {
                return new ServerLogger(Logger.GetLogger(name));
            }
        }

        private sealed class ServerLogger : ILogger
        {
            private readonly ComponentLogger _logger;

            public ServerLogger(ComponentLogger logger)
            {
                _logger = logger;
            }

            public void Info(string message) => _logger.Info(message);

            public void Warning(string message) => _logger.Warn(message);

            public void Error(Exception exception, string message) => _logger.Error(exception, message);
        }
    }
}
