using System;
using System.Xml.Serialization;
using Logging;

namespace PlateRecognition.Server.Calvara.Features.FeatureXml
{
    /// <summary>
    /// Object that stores template xml.
    /// </summary>
    [Serializable]
    [CodeMarker]
    public class CalvaraXmlPlateTemplate
    {
        /// <summary>
        /// Template plate type.
        /// </summary>
        [XmlText]
        public int PlateType
        {
            // The value is read from the element's text content rather than from an attribute or
            // child element.
            get;
            set;
        }
    }
}
