using System;
using System.IO;
using System.Xml.Serialization;
using AutoVPRSPlugin.Core.Settings;

namespace AutoVprPlugin.Countries
{
    /// <summary>
    /// Helps with reading the templates config file of the server plugin
    /// </summary>
    public static class PluginTemplatesReader
    {
        private static PluginTemplatesConfig cachedConfig;

        private static readonly object syncRoot = new object();

        public static PluginTemplatesConfig LoadConfig()
        {
            // The lock lets only one thread deserialize the file, and every later caller gets the
            // same cached instance.
            lock (syncRoot)
            {
                // Has the object already been read?
                if (cachedConfig != null)
                    return cachedConfig;

                // A failed read leaves the cache null, so the next call tries the file again
                // instead of caching the failure.
                try
                {
                    // Read from the "PluginCmnTemplatesCfg.xml" configuration file
                    XmlSerializer xs = new XmlSerializer(typeof(PluginTemplatesConfig));
                    using (FileStream fs =
                        new FileStream(PluginPaths.TemplatesConfigPath, FileMode.Open, FileAccess.Read))
                    {
                        // Dispose at the end of the using block would also close the stream, so
                        // the explicit Close changes nothing.
                        cachedConfig = (PluginTemplatesConfig) xs.Deserialize(fs);
                        fs.Close();
                    }

                    return cachedConfig;
                }
                catch (FileNotFoundException ex)
                {
                    AppHost.PluginContext.Logger.Warning(
                        "Could not find file " + ex.FileName);
                }
                catch (Exception ex)
                {
                    AppHost.PluginContext.Logger.Error(ex,
                        "Plugin Templates Config Read From Disk");
                }

                // Callers must treat null as meaning the config is unavailable, whether the file
                // is missing or malformed.
                return null;
            }
        }
    }
}
