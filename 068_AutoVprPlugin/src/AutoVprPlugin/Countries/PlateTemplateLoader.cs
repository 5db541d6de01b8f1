/*
 * Deserializes the plate image document from PluginPaths.PlatesDefinitionPath with XmlSerializer
 * and caches it in a static field for later calls. The whole check-and-load runs under one lock,
 * so concurrent first callers read the file only once.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using AppHost;

namespace AutoVprPlugin.Countries
{
    public static class PlateTemplateLoader
    {
        private static readonly object SyncRoot = new object();
        private static PlateRecognition.Server.Calvara.Features.PlateImageXml.CalvaraPlateImageDocument template;

        public static PlateRecognition.Server.Calvara.Features.PlateImageXml.CalvaraPlateImageDocument GetTemplate()
        {
            lock (SyncRoot)
            {
                // Only a successful read is cached. After a failure the field stays null, so each
                // later call tries the file again and logs again.
                if (template != null)
                {
                    return template;
                }
                try
                {
                    var xmlSerializer =
                        new XmlSerializer(typeof(PlateRecognition.Server.Calvara.Features.PlateImageXml.CalvaraPlateImageDocument));
                    using (var fileStream = new FileStream(PluginPaths.PlatesDefinitionPath, FileMode.Open, FileAccess.Read))
                    {
                        template = (PlateRecognition.Server.Calvara.Features.PlateImageXml.CalvaraPlateImageDocument) xmlSerializer
                            .Deserialize(fileStream);
                        fileStream.Close();
                    }
                    return template;
                }
                catch (Exception exception)
                {
                    AppLogger.Instance.Error(exception, "Failed to read LPR template images from disk");
                    // Callers get null on any read or deserialization error and must handle it.
                    return null;
                }
            }
        }

    }
}
