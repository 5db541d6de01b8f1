using System;
using PluginContracts;

namespace x4EDJKZEnDsk6MU2wyLF
{
    /// <summary>
    /// The crowd counter's host, kept from its descriptor's Initialize, and its log.
    /// </summary>
    public static class PluginHostRegistry
    {
        private static IPluginRegistrar host;
        private static PluginLog log;

        public static void SetHost(IPluginRegistrar value)
        {
            host = value;
            log = value == null ? null : new PluginLog(value.GetLogFactory().GetLog("CrowdCounter").Name);
        }

        public static IPluginRegistrar GetHost()
        {
            return host;
        }

        public static PluginLog GetLog()
        {
            return log;
        }
    }

    /// <summary>
    /// The plug-in's named log, written to the process trace.
    /// </summary>
    public class PluginLog
    {
        private readonly string name;

        public PluginLog(string name)
        {
            this.name = name;
        }

        public void f9y57Vlv7Ml(Exception exception, string message)
        {
            System.Diagnostics.Trace.WriteLine(name + " ERROR " + message + ": " + exception);
        }
    }

    /// <summary>
    /// Marks a type whose names the serializers and the host rely on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, Inherited = false)]
    public class DoNotObfuscateAttribute : Attribute
    {
    }
}

namespace LocalizedTexts.Plugins
{
    /// <summary>
    /// The crowd counter's texts, from 008.
    /// </summary>
    internal static class CrowdCounterStrings
    {
        public static string PluginName() => Localization.PluginStrings.CrowdCounter.CrowdCounterPluginName;

        public static string AlertMessage() => Localization.PluginStrings.CrowdCounter.AlertMessage;
    }
}
