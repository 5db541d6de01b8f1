/*
 * Deserializes the plugin features document from PluginPaths.FeaturesXmlPath and caches it in a
 * static field. A lock around the check and the load means concurrent first callers read the file
 * only once.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using AppHost;
using PlateRecognition.Server.Calvara.Features.FeatureXml;
namespace AutoVprPlugin.Countries
{
    public static class PluginFeaturesLoader
    {
        private static readonly object SyncRoot = new object();
        private static CalvaraXmlPluginFeaturesDocument features;

        public static CalvaraXmlPluginFeaturesDocument GetPluginFeatures()
        {
            lock (SyncRoot)
            {
                // A failed read leaves the field null, so the next call retries the file instead
                // of returning a cached failure.
                if (features != null)
                {
                    return features;
                }
                try
                {
                    var xmlSerializer = new XmlSerializer(typeof(CalvaraXmlPluginFeaturesDocument));
                    using (var fileStream =
                        new FileStream(PluginPaths.FeaturesXmlPath, FileMode.Open, FileAccess.Read))
                    {
                        features = (CalvaraXmlPluginFeaturesDocument) xmlSerializer.Deserialize(fileStream);
                        fileStream.Close();
                    }
                    return features;
                }
                catch (Exception exception)
                {
                    AppLogger.Instance.Error(exception, "Plugin Templates Config Read From Disk");
                    // Returns null after logging, and callers must check for it.
                    return null;
                }
            }
        }
    }
}
