/*
 * Identifies a stored frame by source id, timestamp and an opaque byte link, under short JSON
 * property names; byte[] goes to JSON as a Base64 string.
 */
using System;
using System.Text.Json.Serialization;
using AgentCore;

namespace Gardalor.Archiving
{
    [Serializable]
    [TrustedSerializable]
    public class FrameLink
    {
        [JsonPropertyName("srcid")]
        public Guid Srcid { get; set; }

        [JsonPropertyName("timestmp")]
        public DateTime Timestmp { get; set; }

        [JsonPropertyName("physiclink")]
        public byte[] PhysicLink { get; set; }

        /// <summary>
        /// System.Text.Json builds instances through this constructor, binding each parameter to
        /// the property of the same name, so parameter names must keep matching the properties.
        /// </summary>
        [JsonConstructor]
        public FrameLink(Guid srcid, DateTime timestmp, byte[] physicLink)
        {
            Srcid = srcid;
            Timestmp = timestmp;
            PhysicLink = physicLink;
        }
    }
}
