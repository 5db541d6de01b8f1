using System;
using AppServices;

namespace PluginContracts
{
    /// <summary>
    /// The lines plug-ins write to their named log (host.GetLogFactory().GetLog(name)); they go to the
    /// server's log under that name.
    /// </summary>
    public static class PluginLogMethods
    {
        // Information.
        public static void VeK570Na9GU(this PluginNamedLog log, string message) => Logger.GetLogger(log.Name).Info(message);

        // Detail: written only with the server's debug log on.
        public static void Ycx57EqdO0J(this PluginNamedLog log, string message)
        {
            if (Logger.DebugEnabled)
                Logger.GetLogger(log.Name).Info(message);
        }

        // Error without an exception.
        public static void JKJ57BlyxgT(this PluginNamedLog log, string message) => Logger.GetLogger(log.Name).Error(message);

        // Error with its exception.
        public static void f9y57Vlv7Ml(this PluginNamedLog log, Exception exception, string message) => Logger.GetLogger(log.Name).Error(exception, message);

        // Warning with its exception.
        public static void Ntt57u78P7q(this PluginNamedLog log, Exception exception, string message) => Logger.GetLogger(log.Name).Warn(exception, message);

        // The readable forms some plug-ins call.
        public static void LogInfo(this PluginNamedLog log, string message) => log.VeK570Na9GU(message);

        public static void LogDebug(this PluginNamedLog log, string message) => log.Ycx57EqdO0J(message);

        public static void LogError(this PluginNamedLog log, Exception exception, string message) => log.f9y57Vlv7Ml(exception, message);

        public static void LogException(this PluginNamedLog log, Exception exception, string message) => log.f9y57Vlv7Ml(exception, message);
    }
}
