// Written from the callers (the layer exists in no part): the bot components' marker,
// the component logger and the API-contract marker (the face attachment is 029's).
using System;
using System.Drawing;

namespace EventAttachments
{
    /// <summary>Marks a service of the messenger-bot module.</summary>
    public interface IBotComponent
    {
    }

    /// <summary>Marks a type that travels between the server and its clients or the cloud services.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, Inherited = false)]
    public sealed class ApiContractAttribute : Attribute
    {
    }

    /// <summary>Log of one bot component, written to the application log under its name.</summary>
    public class ErrorLogger
    {
        private readonly Abstractions.ComponentLogger _logger;

        public ErrorLogger(string name)
        {
            _logger = AppServices.Logger.GetLogger(name);
        }

        public string Name => _logger.Name;

        public void LogError(Exception exception, string message) => _logger.Error(exception, message);

        public void Error(Exception exception, string message) => _logger.Error(exception, message);

        public void Error(string message) => _logger.Error(message);

        public void Catch(Exception exception, string message) => _logger.Error(exception, message);

        public void LogExceptionMessage(Exception exception, string message) => _logger.Error(exception, message);

        public void Log(Exception exception, string message) => _logger.Error(exception, message);

        public void f9y57Vlv7Ml(Exception exception, string message) => _logger.Error(exception, message);

        public void LogWarning(string message) => _logger.Warn(message);

        public void LogInformation(string message) => _logger.Info(message);

        public void LogInfo(string message) => _logger.Info(message);

        public void Report(string message) => _logger.Info(message);

        public void LogDebug(string message)
        {
            if (AppServices.Logger.IsDebugEnabled())
                _logger.Info(message);
        }

        public void Debug(string message) => LogDebug(message);

        /// <summary>The error sink handed to helpers that report failures on their own.</summary>
        public Action<Exception, string> GetErrorAction() => LogError;
    }
}
