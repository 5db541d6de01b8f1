using System;
using System.Collections.Generic;

namespace CydaTra.ConfigObjects
{
    /// <summary>
    /// Body of a /data update request (same XML shape as the server's DataQueryParams).
    /// </summary>
    public class DataQueryParams
    {
        [System.Xml.Serialization.XmlArray]
        public List<DataQueryChannelParams> QueryCameras = new List<DataQueryChannelParams>();
    }

    public class DataQueryChannelParams
    {
        [System.Xml.Serialization.XmlAttribute]
        public Guid QueryId { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public Guid ChannelId { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool IsArchive { get; set; }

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
