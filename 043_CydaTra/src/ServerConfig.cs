/*
 * Holds the data loaded for one server connection: the user group, the channels that can be
 * viewed, the root security object, and known servers keyed by id.
 */
using System;
using System.Collections.Generic;
using CydaTra.ConfigObjects;

namespace CydaTra
{
    public class ServerConfig
    {
        public UserGroup UserGroup;
        public List<ChannelDescription> AvailableChannels = new List<ChannelDescription>();
        public XmlSecObjectInfo RootSecObject = new XmlSecObjectInfo();
        public Dictionary<Guid, XmlServerInfo> Servers = new Dictionary<Guid, XmlServerInfo>();
    }
}
