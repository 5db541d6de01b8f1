/*
 * Points at one archived frame by source id, timestamp and raw link bytes; JsonPropertyName pins
 * the lowercase JSON keys, so renaming a property leaves the JSON format unchanged.
 */
using System;
using System.Text.Json.Serialization;

namespace Gardalor.Archiving {
    /// <summary>
    /// Ссылка на кадр в архиве.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public class FrameLink {
        [JsonPropertyName("srcid")]
        public Guid Srcid { get; set; }

        [JsonPropertyName("timestmp")]
        public DateTime Timestmp { get; set; }

        [JsonPropertyName("physiclink")]
        public byte[] PhysicLink { get; set; }
    }
}
