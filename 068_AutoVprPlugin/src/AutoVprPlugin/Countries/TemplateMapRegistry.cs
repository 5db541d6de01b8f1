using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ModuleApi;

namespace AutoVprPlugin.Countries
{
    /// <summary>
    /// The SDK's templates map (cfg/templates_map.txt): one line per template, "name featureId templateId countryId".
    /// The entries keep the feature id in Left, the template id in Right and the country id in Bottom,
    /// as ResolveAutoVprsCountry reads them.
    /// </summary>
    internal static class TemplateMapRegistry
    {
        private static Dictionary<string, PixelBounds> cachedMap;

        private static readonly object syncRoot = new object();

        /// <summary>
        /// Null when the file is missing or unreadable; a failed read is tried again on the next call.
        /// </summary>
        public static Dictionary<string, PixelBounds> GetTemplatesMap()
        {
            lock (syncRoot)
            {
                if (cachedMap != null)
                    return cachedMap;
                try
                {
                    var map = new Dictionary<string, PixelBounds>();
                    foreach (var line in File.ReadAllLines(PluginPaths.TemplatesMapPath))
                    {
                        var parts = line.Split(new[] { ' ', '\t', ';' }, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length < 4 || parts[0].StartsWith("#"))
                            continue;
                        map[parts[0]] = new PixelBounds(ParseInt(parts[1]), ParseInt(parts[2]), ParseInt(parts[3]));
                    }
                    cachedMap = map;
                    return cachedMap;
                }
                catch (FileNotFoundException ex)
                {
                    AppHost.PluginContext.Logger.Warning("Could not find file " + ex.FileName);
                }
                catch (Exception ex)
                {
                    AppHost.PluginContext.Logger.Error(ex, "Templates map read from disk");
                }
                return null;
            }
        }

        private static int ParseInt(string text) => int.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Camera distortion features of a channel: a feature file holds "name=value" lines, loaded over
    /// the parameters given; the key names the channel's distortion by its parameters.
    /// </summary>
    internal class CalvaraDistortionCorrector
    {
        private readonly CameraContext context;

        public CalvaraDistortionCorrector(CameraContext context)
        {
            this.context = context;
        }

        public ParameterSet Load(string filePath, ParameterSet parameters)
        {
            var result = parameters == null ? new ParameterSet() : new ParameterSet(parameters);
            foreach (var line in File.ReadAllLines(filePath))
            {
                var separator = line.IndexOf('=');
                if (separator <= 0)
                    continue;
                result[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
            return result;
        }

        public string GetKey(ParameterSet parameters)
        {
            var values = (parameters ?? new ParameterSet()).OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value);
            return (context?.ChannelId ?? Guid.Empty).ToString("N") + ":" + string.Join(";", values);
        }
    }
}
