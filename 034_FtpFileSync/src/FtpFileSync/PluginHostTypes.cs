using System;
using System.ComponentModel;
using PluginContracts;

namespace PluginContracts
{
    /// <summary>
    /// Marks settings the server shows for editing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal class ConfigurableAttribute : Attribute
    {
    }
}

namespace PluginTools
{
    /// <summary>
    /// Interval timing for periodic work.
    /// </summary>
    public static class TickInterval
    {
        /// <summary>
        /// True (and the tick count recorded) when the interval in ms has passed since the recorded tick
        /// count, or nothing was recorded yet.
        /// </summary>
        public static bool HasPassed(ref int lastTicks, int intervalMs)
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
