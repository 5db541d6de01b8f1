/*
 * Models one node of a device tree read from JSON, with nested child nodes, and turns device nodes
 * into monitoring objects. Each property wraps a plain field, and its JsonProperty string, not the
 * C# name, fixes the JSON key it is read from and written to.
 */
using DorraTro.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DeviceTreeModels
{
    public class DeviceTreeNode : ITreeNode, IMonitorable
    {
        string id=null;
        string name=null;
        string groupParentId=null;
        string nodeType=null;
        List<DeviceTreeNode> children=null;
        string roomId;
        string deviceId;
        string accessZoneId;

        [JsonProperty("id")]
        public string Id { get { return id; } set { id=value; } }
        [JsonProperty("name")]
        public string Name { get { return name; } set { name=value; } }
        [JsonProperty("parent_id")]
        public string GroupParentId { get { return groupParentId; } set { groupParentId=value; } }
        [JsonProperty("node_type")]
        public string NodeType { get { return nodeType; } set { nodeType=value; } }
        [JsonProperty("children")]
        public List<DeviceTreeNode> Children { get { return children; } set { children=value; } }
        [JsonProperty("room_id")]
        public string RoomId { get { return roomId; } set { roomId=value; } }
        [JsonProperty("device_id")]
        public string DeviceId { get { return deviceId; } set { deviceId=value; } }
        /// <summary>
        /// Bound to the key access_zone_id1 exactly as spelled in the literal, so editing that
        /// literal changes which JSON field fills this property.
        /// </summary>
        [JsonProperty("access_zone_id1")]
        public string AccessZoneId { get { return accessZoneId; } set { accessZoneId=value; } }

        /// <summary>
        /// Device nodes yield their access zone id and room nodes their parent id. Any other
        /// NodeType, including null, throws. The match is exact and case-sensitive, so "Device"
        /// also throws.
        /// </summary>
        public string ResolveLinkedId()
        {
            if (NodeType=="device")
                return AccessZoneId;
            else if (NodeType=="room")
                return GroupParentId;
            throw new InvalidOperationException("Unsupported node type");
        }

        public ExternalSystems.Common.Events.MonitoringObject ToMonitoringObject()
        {
            // Only device nodes convert, and Key is taken from DeviceId, not from Id.
            if (NodeType!="device")
                throw new InvalidOperationException("Unsupported monitoring object type");
            return new ExternalSystems.Common.Events.MonitoringObject()
            {
                Key=DeviceId,
                Name=Name,
            };
        }
    }
}
