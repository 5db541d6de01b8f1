/*
 * Holds a frame's FrameId and dependency count; the static MarkerOfNewFormat is never serialized
 * with instances.
 */
using System;
using System.Runtime.Serialization;

namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Обёртка "сырого" кадра с идентификатором и зависимостями.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public class RawFrameWrapper {
        public static Guid MarkerOfNewFormat;
        public FrameId Id;
        public int DependenciesCount;
        /// <summary>
        /// OptionalField lets streams lacking this field deserialize, leaving it false.
        /// </summary>
        [OptionalField]
        public bool IsSourceStreamHasBFrames;
        /// <summary>
        /// ReceivedTime is skipped by serialization and reads default(DateTime) after
        /// deserializing.
        /// </summary>
        [NonSerialized]
        public DateTime ReceivedTime;
    }
}
