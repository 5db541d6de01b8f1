using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using G4EFVDJVMq4VsLsUOiIq;
using Localization;

namespace FtpFileSync
{
    /// <summary>
    /// The host as the Lanviza plug-in keeps it (context.nou57wafeK5()): reads settings the server stored as text.
    /// </summary>
    public class PluginHost
    {
        public PluginHost(wYpV9WJE9FfpD6VSlJtZ host)
        {
            Host = host;
        }

        public wYpV9WJE9FfpD6VSlJtZ Host { get; }

        /// <summary>
        /// Settings stored as XML text.
        /// </summary>
        public T mbU57i2i5eA<T>(string text)
        {
            using (var reader = new StringReader(text))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }

    public static class PluginContextExtensions
    {
        public static PluginHost nou57wafeK5(this wYpV9WJE9FfpD6VSlJtZ context) => new PluginHost(context);
    }
}

namespace G4EFVDJVMq4VsLsUOiIq
{
    /// <summary>
    /// Marks settings the server shows for editing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal class ConfigurableAttribute : Attribute
    {
    }
}

namespace FPuwtrlniVJtOi8EbWOB
{
    /// <summary>
    /// Interval timing for periodic work.
    /// </summary>
    public static class v5tKCQoPtbvh1teAb7SJ
    {
        /// <summary>
        /// True (and the tick count recorded) when the interval in ms has passed since the recorded tick
        /// count, or nothing was recorded yet.
        /// </summary>
        public static bool khcoPIMtkGD(ref int lastTicks, int intervalMs)
        {
            var now = Environment.TickCount;
            if (lastTicks != 0 && unchecked(now - lastTicks) < intervalMs)
                return false;
            lastTicks = now == 0 ? 1 : now;
            return true;
        }
    }
}

namespace CommonTools
{
    // The receiver's file names this namespace; nothing in it is used here.
}
