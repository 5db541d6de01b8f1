using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Gardalor.IpDevices.PTZ;
using Gardalor.IpDevices.Util;

namespace CydaTra.ConfigObjects
{
    /// <summary>
    /// A server of the config (ServerInfo element); Url is the address other servers are reached at.
    /// </summary>
    [XmlType(TypeName = "ServerInfo")]
    public class XmlServerInfo
    {
        [XmlAttribute("Id")]
        public Guid Id { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Url")]
        public string ConnectionUrl { get; set; }
    }

    /// <summary>
    /// A node of the security-object tree (SecObjectInfo element): child nodes and channel ids.
    /// </summary>
    [XmlType(TypeName = "SecObjectInfo")]
    public class XmlSecObjectInfo
    {
        [XmlAttribute("Id")]
        public Guid Id { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlArray("ChildSecurityObjects")]
        public List<XmlSecObjectInfo> ChildSecObjects = new List<XmlSecObjectInfo>();

        [XmlArrayItem(ElementName = "ChannelId", Type = typeof(Guid))]
        [XmlArray("ChildChannels")]
        public List<Guid> ChildChannels = new List<Guid>();
    }

    /// <summary>
    /// Answer to /ptz?command=getcapabilities: the PTZ abilities and the main stream size.
    /// </summary>
    public class CameraCapabilities
    {
        public PtzCapabilities PtzCapabilities;
        public Resolution Resolution;
    }
}
