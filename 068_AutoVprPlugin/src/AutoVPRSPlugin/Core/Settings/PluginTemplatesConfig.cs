using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Logging;
using PlateRecognition.Server.Calvara.Features.FeatureXml;

namespace AutoVPRSPlugin.Core.Settings
{
    /// <summary>
    /// An array of plugin templates defined in the template configuration file
    /// </summary>
    [Serializable]
    [CodeMarker]
    public class PluginTemplatesConfig
    {
        /// <summary>
        /// Countries listed in the templates configuration file
        /// </summary>
        [XmlElement("country")]
        public List<CalvaraXmlFeatureCountry> Countries { get; set; }
    }
}
