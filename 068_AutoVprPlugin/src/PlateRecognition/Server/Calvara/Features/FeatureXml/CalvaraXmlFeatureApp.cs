/*
 * XmlSerializer shape of an app element. Fps and channels stay strings here, and
 * FeatureAppExtensions parses them, returning 0 when they cannot be read.
 */
using System;
using System.Xml.Serialization;
using Logging;

namespace PlateRecognition.Server.Calvara.Features.FeatureXml
{
    [Serializable]
    [CodeMarker]
    public class CalvaraXmlFeatureApp
    {
        [XmlElement("type")]
        public string Type { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }
        
        [XmlElement("description")]
        public string Description { get; set; }
        
        [XmlElement("fps")]
        public string Fps { get; set; }

        [XmlElement("channels")]
        public string Channels { get; set; }

        /// <summary>
        /// Stays null when the app has no country element.
        /// </summary>
        [XmlElement("country")]
        public CalvaraXmlFeatureCountry CalvaraXmlFeatureCountry { get; set; }
    }
}
