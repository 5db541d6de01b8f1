/*
 * XmlSerializer shape of a country element. The order and code elements must hold integers or
 * deserialization fails.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Logging;

namespace PlateRecognition.Server.Calvara.Features.FeatureXml
{
    [Serializable]
    [CodeMarker]
    public class CalvaraXmlFeatureCountry
    {
        [XmlElement("order")]
        public int ActivateOrder { get; set; }

        [XmlElement("code")]
        public int IsoCode { get; set; }

        /// <summary>
        /// The repeated type, allowed and inverse elements each collect directly into their lists,
        /// with no wrapper element.
        /// </summary>
        [XmlElement("type")]
        public List<CalvaraXmlPlateTemplate> PlateTemplates { get; set; }

        [XmlElement("allowed")]
        public List<CalvaraXmlPlateTemplate> AllowedPlateTemplates { get; set; }

        [XmlElement("inverse")]
        public List<CalvaraXmlPlateTemplate> InversePlateTemplates { get; set; }
    }
}
