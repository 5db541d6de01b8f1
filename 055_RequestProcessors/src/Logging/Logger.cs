using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using ServerCore;
using System;
using Abstractions;

namespace Logging
{
    /// <summary>
    /// A named log channel of the server: every level goes to the host's component log of that name
    /// (029 AppServices.Logger). The several method names are the ones the callers use.
    /// </summary>
    public class Logger
    {
        private readonly ComponentLogger target;

        public Logger(string name)
        {
            Name = name;
            target = AppServices.Logger.GetLogger(name);
        }

        public string Name { get; }

        /// <summary>Messages meant for the operator: the main server log.</summary>
        public static void DisplayInfo(string message) => ServerCore.LoggerFactory.GetLogger(ServerCore.LoggerFactory.MainLogName).Info(message);
        public static void DisplayError(string message) => ServerCore.LoggerFactory.GetLogger(ServerCore.LoggerFactory.MainLogName).Error(message);
        public static void DisplayException(Exception exception, string message) => ServerCore.LoggerFactory.GetLogger(ServerCore.LoggerFactory.MainLogName).Error(exception, message);

        public void Trace(string message) { if (AppServices.Logger.IsDebugEnabled()) target.Info("TRACE " + message); }
        public void Debug(string message) { if (AppServices.Logger.IsDebugEnabled()) target.Info("DEBUG " + message); }
        public void LogDebug(string message) => Debug(message);

        public void Info(string message) => target.Info(message);
        public void Verbose(string message) => Debug(message);
        public void LogInfo(string message) => Info(message);
        public void LogInformation(string message) => Info(message);
        public void Write(string message) => Info(message);

        public void Warn(string message) => target.Warn(message);
        public void Warn(Exception exception, string message) => target.Warn(exception, message);
        public void Warning(string message) => Warn(message);
        public void LogWarning(string message) => Warn(message);
        public void WriteWarningLine(string message) => Warn(message);
        public void VeK570Na9GU(string message) => Warn(message);
        public void JKJ57BlyxgT(string message) => Warn(message);

        public void Error(string message) => target.Error(message);
        public void Error(Exception exception, string message) => target.Error(exception, message);
        public void LogError(string message) => Error(message);
        public void LogError(Exception exception, string message) => Error(exception, message);
        public void LogError(Exception exception) => Error(exception, exception?.Message);
        public void LogException(Exception exception, string message) => Error(exception, message);
        public void Exception(Exception exception, string message) => Error(exception, message);
        public void WriteErrorLine(Exception exception, string message) => Error(exception, message);
        public void f9y57Vlv7Ml(Exception exception, string message) => Error(exception, message);
    }
}
