using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Logging;

namespace PlateRecognition.Server.Calvara.Features.FeatureXml
{
    /// <summary>
    /// Hardware key serie xml.
    /// </summary>
    [Serializable]
    [CodeMarker]
    public class CalvaraXmlSerie
    {
        /// <summary>
        /// Serie id.
        /// </summary>
        [XmlAttribute("id")]
        public string Id
        {
            // Kept as a string, so a non-numeric id is kept as written and is not rejected while
            // reading.
            get;
            set;
        }

        /// <summary>
        /// Serie name.
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Features in the serie.
        /// </summary>
        [XmlElement("feature")]
        public List<CalvaraXmlFeature> Features
        {
            // Each "feature" child becomes one entry. With no such children the list may stay null
            // rather than empty.
            get;
            set;
        }
    }
}
