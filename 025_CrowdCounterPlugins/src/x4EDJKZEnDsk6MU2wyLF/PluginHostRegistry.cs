using System;
using G4EFVDJVMq4VsLsUOiIq;

namespace x4EDJKZEnDsk6MU2wyLF
{
    /// <summary>
    /// The crowd counter's host, kept from its descriptor's Initialize, and its log.
    /// </summary>
    public static class PluginHostRegistry
    {
        private static wYpV9WJE9FfpD6VSlJtZ host;
        private static PluginLog log;

        public static void x8hZuY29q2y(wYpV9WJE9FfpD6VSlJtZ value)
        {
            host = value;
            log = value == null ? null : new PluginLog(value.Wlx54dQPvha().Nlg572n0Abe("CrowdCounter").Name);
        }

        public static wYpV9WJE9FfpD6VSlJtZ GetHost()
        {
            return host;
        }

        public static PluginLog va7ZuPY8ZIb()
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
    public class iugv8BZEwNRDwFh7gaAO : Attribute
    {
    }
}

namespace t9kiZkoDsmlwZSpCin08.ND8rhcWOxNjlR3nvLgpT
{
    /// <summary>
    /// The crowd counter's texts, from 008.
    /// </summary>
    internal static class xWRns4vMoJgPLtWYA8Qh
    {
        public static string M7MvMRseZhL() => Localization.PluginStrings.CrowdCounter.CrowdCounterPluginName;

        public static string SiOvMWLDWyd() => Localization.PluginStrings.CrowdCounter.AlertMessage;
    }
}
