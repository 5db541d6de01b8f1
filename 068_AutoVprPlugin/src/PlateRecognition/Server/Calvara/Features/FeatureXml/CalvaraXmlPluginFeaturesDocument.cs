/*
 * Maps the keys_dictionary XML root to its repeated serie elements, each of which is deserialized
 * into a CalvaraXmlSerie.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Logging;

namespace PlateRecognition.Server.Calvara.Features.FeatureXml
{
    /// <summary>
    /// CALVARA plugin features document.
    /// </summary>
    [Serializable]
    [XmlRoot("keys_dictionary")]
    [CodeMarker]
    public class CalvaraXmlPluginFeaturesDocument
    {
        [XmlElement("serie")]
        public List<CalvaraXmlSerie> KeysDictionary
        {
            get;
            set;
        }
    }
}
