using System;
using Gardalor.PluginsLicensing;

namespace Logging
{
    /// <summary>
    /// A named log of the module; lines go to the server's log of that name.
    /// </summary>
    internal class Logger
    {
        private readonly string name;

        public Logger(string name)
        {
            this.name = name;
        }

        private Abstractions.ComponentLogger Log => AppServices.Logger.GetLogger(name);

        public void Info(string message) => Log.Info(message);

        public void Warn(string message) => Log.Warn(message);

        public void Warning(string message) => Log.Warn(message);

        public void Error(string message) => Log.Error(message);

        public void Error(Exception exception, string message) => Log.Error(exception, message);

        public void Fatal(Exception exception, string message) => Log.Error(exception, "FATAL " + message);
    }

    /// <summary>
    /// Gives the licence of a plug-in and releases (activates) a trial licence.
    /// </summary>
    public interface IPluginLicenseProvider
    {
        bool TryGetLicenseInfo(out PluginLicenseInfo licenseInfo);

        void ReleaseLicense(PluginLicenseInfo licenseInfo);
    }

    /// <summary>
    /// Marks a type of the module's own code.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    internal class CodeMarkerAttribute : Attribute
    {
    }
}

namespace Diagnostics
{
    internal static class Logger
    {
        public static Logging.Logger Default => AppHost.PluginContext.Logger;

        public static Logging.Logger Instance => AppHost.PluginContext.Logger;
    }

    internal static class Log
    {
        public static Logging.Logger Default => AppHost.PluginContext.Logger;
    }
}
