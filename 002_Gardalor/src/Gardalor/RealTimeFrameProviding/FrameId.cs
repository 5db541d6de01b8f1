/*
 * Identifies a frame by a sequence Guid and its number within that sequence. Its 24-byte binary
 * form holds the 8-byte number first, then the 16 Guid bytes, and ToByteArray and FromByteArray
 * must keep that layout in step. Two ids are equal only when both fields match.
 */
using AgentCore;
using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable, TrustedSerializable]
    public struct FrameId
    {
        public Guid SeqId;
        public long NumInSeq;

        /// <summary>
        /// A per-thread scratch buffer lets FromByteArray build the Guid without allocating and
        /// without sharing one buffer across threads.
        /// </summary>
        private static readonly System.Threading.ThreadLocal<byte[]> ThreadLocalGuidBytes =
            new System.Threading.ThreadLocal<byte[]>(() => new byte[16]);


        public static FrameId Empty { get; } = default(FrameId);

        public byte[] ToByteArray()
        {
            var result = new byte[24];
            Buffer.BlockCopy(BitConverter.GetBytes(NumInSeq), 0, result, 0, 8);
            Buffer.BlockCopy(SeqId.ToByteArray(), 0, result, 8, 16);
            return result;
        }

        /// <summary>
        /// Needs 24 bytes starting at offset, and as a mutating struct method it changes only the
        /// variable it is called on.
        /// </summary>
        public void FromByteArray(byte[] bytes, int offset)
        {
            NumInSeq = BitConverter.ToInt64(bytes, offset);
            Buffer.BlockCopy(bytes, offset + 8, ThreadLocalGuidBytes.Value, 0, 16);
            SeqId = new Guid(ThreadLocalGuidBytes.Value);
        }

        public bool Equals(FrameId comparedId)
        {
            return SeqId.Equals(comparedId.SeqId) && NumInSeq == comparedId.NumInSeq;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is FrameId))
            {
                return false;
            }
            FrameId comparedFound = (FrameId)obj;
            return Equals(comparedFound);
        }

        public static bool operator ==(FrameId fr1, FrameId fr2)
        {
            return fr1.Equals(fr2);
        }

        public static bool operator !=(FrameId fr1, FrameId fr2)
        {
            return (!(fr1 == fr2));
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }
}
