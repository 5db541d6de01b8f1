/*
 * Serializable value type naming a frame by a sequence Guid and its position within that sequence;
 * the static ThreadLocal byte buffer is per-thread and, being static, is not serialized.
 */
using System;
using System.Threading;

namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Идентификатор кадра: последовательность и номер кадра в ней.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public struct FrameId {
        public Guid SeqId;
        public long NumInSeq;
        public const int Len = 24;
        private static readonly ThreadLocal<byte[]> ThreadLocalGuidBytes;
    }
}
