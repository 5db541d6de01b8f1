/*
 * XmlSerializer shape of one feature element. It holds the id attribute, any number of app
 * children and a disabled flag.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Logging;

namespace PlateRecognition.Server.Calvara.Features.FeatureXml
{
    [Serializable]
    [CodeMarker]
    public class CalvaraXmlFeature
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        /// <summary>
        /// XmlElement on a list means the app elements sit directly under the feature, with no
        /// wrapper element.
        /// </summary>
        [XmlElement("app")]
        public List<CalvaraXmlFeatureApp> AppFeatures { get; set; }
        
        /// <summary>
        /// The text must be a valid xs:boolean, or deserialization fails.
        /// </summary>
        [XmlElement("disabled")]
        public bool Disabled { get; set; }
    }
}
