/*
 * Returns a settings object of type T: the value itself when it already is a T, a new default T
 * when it is null, empty or not a string, and otherwise the string deserialized by the plugin
 * host's settings reader.
 */
using System;

namespace FtpFileSync
{
    public class ConfigurationHelper
    {
        public static T Resolve<T>(object value) where T : class, new()
        {
            T settings = value as T;

            if (settings != null)
            {
                return settings;
            }

            string settingsString = value as string;

            if (string.IsNullOrEmpty(settingsString))
            {
                return Activator.CreateInstance<T>();
            }

            // This needs LanvizaPlugin.Initialize to have run first, or GetHost returns null.
            return LanvizaPlugin.GetHost().Deserialize<T>(settingsString);
        }
    }
}
