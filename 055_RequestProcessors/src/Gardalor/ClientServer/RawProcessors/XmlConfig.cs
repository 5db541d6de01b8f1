/*
 * Defines the XML data model of a configuration snapshot. The root type carries identity,
 * revision, timestamp and version attributes, the lists of servers and channels, and a recursive
 * tree of security objects. Security objects list channels by Guid. XmlSerializer maps each public
 * member by its attributes, so the string in each attribute, not the C# member name, fixes the
 * wire name. Renaming a property is harmless, but changing an attribute string breaks every reader
 * and writer of existing documents.
 */
using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RawProcessors {
    /// <summary>
    /// Root type of the snapshot. Every property uses a private backing field except RootSecObject
    /// and UserGroup, which are auto-properties.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(TypeName = "Configuration")]
    public class XmlConfig {
        /// <summary>
        /// A Guid serializes as its standard hyphenated string form in the Id attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Id")]
        public System.Guid Id { get { return id; } set { this.id = value; } }

        [System.Xml.Serialization.XmlAttribute("SenderId")]
        public System.Guid SenderId { get { return senderId; } set { this.senderId = value; } }

        /// <summary>
        /// The C# name RevNum differs from the XML name "Revision"; only the attribute string
        /// matters to the serializer.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Revision")]
        public int RevNum { get { return revNum; } set { this.revNum = value; } }

        /// <summary>
        /// XmlSerializer writes a DateTime in xs:dateTime form, and its Kind decides the offset.
        /// Utc writes a trailing Z, Local writes the local offset, and Unspecified writes none.
        /// Readers therefore see whatever Kind the sender assigned.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Timestamp")]
        public System.DateTime Timestamp { get { return timestamp; } set { this.timestamp = value; } }

        [System.Xml.Serialization.XmlAttribute("XMLProtocolVersion")]
        public int XmlProtocolVersion {
            get { return xmlProtocolVersion; }
            set { this.xmlProtocolVersion = value; }
        }

        [System.Xml.Serialization.XmlAttribute("ServerVersion")]
        public string ServerVersion {
            get { return serverVersion; }
            set { this.serverVersion = value; }
        }

        /// <summary>
        /// The list is wrapped in a "Servers" element. With no XmlArrayItem, each entry is named by
        /// the item type's XmlType name, "ServerInfo". When the element is absent on read, the
        /// setter is never called and the list stays null, so consumers must handle null.
        /// </summary>
        [System.Xml.Serialization.XmlArray("Servers")]
        public System.Collections.Generic.List<XmlServerInfo> Servers {
            get { return servers; }
            set { this.servers = value; }
        }

        /// <summary>
        /// Same wrapping as Servers: entries appear as "ChannelInfo" elements inside "Channels",
        /// and the list is null when the element is missing.
        /// </summary>
        [System.Xml.Serialization.XmlArray("Channels")]
        public System.Collections.Generic.List<XmlChannelInfo> Channels {
            get { return channels; }
            set { this.channels = value; }
        }

        /// <summary>
        /// Top node of the security tree, written as a child element rather than an attribute
        /// because it is a complex type.
        /// </summary>
        [System.Xml.Serialization.XmlElement("RootSecurityObject")]
        public XmlSecObjectInfo RootSecObject { get; set; }

        private Gardalor.Config.UserGroup _userGroup;
        /// <summary>
        /// This property has no XmlIgnore or other mapping attribute, so XmlSerializer treats it as
        /// a child element named "UserGroup".
        /// </summary>
        public Gardalor.Config.UserGroup UserGroup { get; set; }
        private System.Guid id;
        private System.Guid senderId;
        private int revNum;
        private System.DateTime timestamp;
        private int xmlProtocolVersion;
        private string serverVersion;
        private System.Collections.Generic.List<XmlServerInfo> servers;
        private System.Collections.Generic.List<XmlChannelInfo> channels;

        private XmlMobileServerInfo mobileServerInfo;

        /// <summary>
        /// Also unattributed, so it is handled as a child element named "MobileServerInfo" with the
        /// default mapping.
        /// </summary>
        public XmlMobileServerInfo MobileServerInfo {
            get { return mobileServerInfo; }
            set { mobileServerInfo = value; }
        }

    }


    /// <summary>
    /// One node of the security tree. Nodes nest through ChildSecObjects to any depth and point at
    /// channels only by Guid.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(TypeName = "SecObjectInfo")]
    public class XmlSecObjectInfo {
        [System.Xml.Serialization.XmlAttribute("Id")]
        public System.Guid Id { get { return _id; } set { _id = value; } }

        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// A public field, which XmlSerializer serializes just as it does properties. Child nodes
        /// are written as "SecObjectInfo" elements inside "ChildSecurityObjects", and the field
        /// stays null when that element is absent.
        /// </summary>
        [System.Xml.Serialization.XmlArray("ChildSecurityObjects")]
        public System.Collections.Generic.List<XmlSecObjectInfo> ChildSecObjects;

        /// <summary>
        /// Each Guid is written as its own "ChannelId" element inside "ChildChannels". XmlArrayItem
        /// overrides the default item name the serializer would otherwise use for Guid.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem(ElementName = "ChannelId", Type = typeof(System.Guid))]
        [System.Xml.Serialization.XmlArray("ChildChannels")]
        public System.Collections.Generic.List<System.Guid> ChildChannels;
        private System.Guid _id;
        private string _name;
    }


    /// <summary>
    /// Flat per-channel settings and permission flags, all written as attributes. The bool
    /// attributes serialize as the literals "true" and "false".
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(TypeName = "ChannelInfo")]
    public class XmlChannelInfo {
        [System.Xml.Serialization.XmlAttribute("Id")]
        public System.Guid Id { get { return id; } set { this.id = value; } }

        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name { get { return name; } set { this.name = value; } }

        [System.Xml.Serialization.XmlAttribute("DeviceInfo")]
        public string DeviceInfo { get { return deviceInfo; } set { this.deviceInfo = value; } }

        /// <summary>
        /// A Guid attribute. XmlSerializer writes a default Guid as the all-zero string rather than
        /// omitting it.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("AttachedToServer")]
        public System.Guid AttachedToServer {
            get { return attachedToServer; }
            set { this.attachedToServer = value; }
        }

        [System.Xml.Serialization.XmlAttribute("IsDisabled")]
        public bool IsDisabled { get { return isDisabled; } set { this.isDisabled = value; } }

        [System.Xml.Serialization.XmlAttribute("IsSoundOn")]
        public bool IsSoundOn { get { return isSoundOn; } set { this.isSoundOn = value; } }

        [System.Xml.Serialization.XmlAttribute("IsArchivingEnabled")]
        public bool IsArchivingEnabled {
            get { return isArchivingEnabled; }
            set { this.isArchivingEnabled = value; }
        }

        [System.Xml.Serialization.XmlAttribute("IsSoundArchivingEnabled")]
        public bool IsSoundArchivingEnabled {
            get { return isSoundArchivingEnabled; }
            set { this.isSoundArchivingEnabled = value; }
        }

        [System.Xml.Serialization.XmlAttribute("AllowedRealtime")]
        public bool AllowedRealtime {
            get { return allowedRealtime; }
            set { this.allowedRealtime = value; }
        }

        [System.Xml.Serialization.XmlAttribute("AllowedArchive")]
        public bool AllowedArchive {
            get { return allowedArchive; }
            set { this.allowedArchive = value; }
        }

        [System.Xml.Serialization.XmlAttribute("IsPtzOn")]
        public bool IsPtzOn { get { return isPtzOn; } set { this.isPtzOn = value; } }


        [System.Xml.Serialization.XmlAttribute("IsTransmitSoundOn")]
        public bool IsTransmitSoundOn {
            get { return isTransmitSoundOn; }
            set { this.isTransmitSoundOn = value; }
        }

        /// <summary>
        /// A free-form string with no validation here; it is passed through exactly as received.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("ArchiveMode")]
        public string ArchiveMode { get { return archiveMode; } set { this.archiveMode = value; } }

        /// <summary>
        /// Stream entries appear inside "Streams", named by XmlStreamInfo's XmlType name, or by its
        /// class name if it has none.
        /// </summary>
        [System.Xml.Serialization.XmlArray("Streams")]
        public System.Collections.Generic.List<XmlStreamInfo> Streams {
            get { return streams; }
            set { this.streams = value; }
        }

        private System.Guid id;
        private string name;
        private string deviceInfo;
        private System.Guid attachedToServer;
        private bool isDisabled;
        private bool isSoundOn;
        private bool isArchivingEnabled;
        private bool isSoundArchivingEnabled;
        private bool allowedRealtime;
        private bool allowedArchive;
        private bool isPtzOn;
        private bool isTransmitSoundOn;
        private string archiveMode;
        private System.Collections.Generic.List<XmlStreamInfo> streams;
    }


    /// <summary>
    /// A server entry reduced to its id, display name and URL string. The URL is not parsed or
    /// checked here.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(TypeName = "ServerInfo")]
    public class XmlServerInfo {
        [System.Xml.Serialization.XmlAttribute("Id")]
        public System.Guid Id { get { return id; } set { this.id = value; } }

        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name { get { return name; } set { this.name = value; } }

        [System.Xml.Serialization.XmlAttribute("Url")]
        public string Url { get { return url; } set { this.url = value; } }

        private System.Guid id;
        private string name;
        private string url;
    }
}
