using System;
using PluginContracts;

namespace PluginFramework
{
    /// <summary>
    /// Marks a class as a plug-in's settings object, stored with the channel settings.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SettingsAttribute : Attribute
    {
    }

    public static class PluginContextExtensions
    {
        /// <summary>
        /// The host a plug-in's Initialize receives is also its service locator.
        /// </summary>
        public static IPluginRegistrar GetHostServices(this IPluginRegistrar context)
        {
            return context;
        }
    }
}
