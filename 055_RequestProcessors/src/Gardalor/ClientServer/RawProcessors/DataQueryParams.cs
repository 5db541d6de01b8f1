/*
 * Declares the data shape of a query request for XML serialization. The outer object holds a list
 * of per-channel entries, and each entry is written as XML attributes on its element. Only
 * QueryId, ChannelId and IsArchive are typed, so XmlSerializer converts and checks just those
 * three. The rest arrive as plain strings and are left for the consumer to interpret.
 */
using System;
using System.Collections.Generic;
using Logging;

namespace Gardalor.ClientServer.RawProcessors
{
    [Serializable]
    [ClientData]
    public class DataQueryParams
    {
        /// <summary>
        /// XmlArray makes the list appear as a wrapping element that contains one child element per
        /// entry.
        /// </summary>
        [System.Xml.Serialization.XmlArray]
        public List<DataQueryChannelParams> QueryCameras
        {
            get { return _queryCameras; }
            set { _queryCameras = value; }
        }
        /// <summary>
        /// The list starts out empty, so a new instance, or XML that has no array element, gives an
        /// empty list rather than null.
        /// </summary>
        private List<DataQueryChannelParams> _queryCameras = new List<DataQueryChannelParams>();
    }

    [Serializable]
    [ClientData]
    public class DataQueryChannelParams
    {
        /// <summary>
        /// XmlSerializer must parse this attribute as a Guid, so a malformed value makes
        /// deserialization fail.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public Guid QueryId { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public Guid ChannelId { get; set; }

        /// <summary>
        /// Deserialization accepts only XML boolean text here ("true", "false", "1" or "0").
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool IsArchive { get; set; }

        /// <summary>
        /// From here on, each attribute is kept as raw text, and an attribute missing from the XML
        /// leaves its property null.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string isforward { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string speed { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string starttime { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string fps { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string resolutionx { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string resolutiony { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string fullscreen { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string oneframeonly { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string rawh264 { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string streamtype { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string sound { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string soundformat { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string isinfochannel { get; set; }
    }
}
