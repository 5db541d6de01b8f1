/*
 * Identifies a frame by its sequence Guid and its number within that sequence, with value equality
 * and a fixed 24-byte binary form.
 */
using System;
using System.Threading;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [SerializationMarker]
    public struct FrameId
    {
        public Guid SeqId;
        public long NumInSeq;

        public byte[] ToByteArray()
        {
            // Layout: bytes 0 to 7 hold NumInSeq in BitConverter's machine byte order, and bytes 8
            // to 23 hold the Guid bytes. On a little-endian machine, NumInSeq 5 gives byte 0 equal
            // to 5 and bytes 1 to 7 equal to zero.
            byte[] res = new byte[24];
            System.Buffer.BlockCopy(BitConverter.GetBytes(NumInSeq), 0,
                res, 0, 8);

            var guidBytes = SeqId.ToByteArray();
            System.Buffer.BlockCopy(guidBytes, 0,
                res, 8, 16);
            return res;
        }

        /// <summary>
        /// Reads the layout written by ToByteArray starting at offset, so bytes needs at least
        /// offset plus 24 entries. It changes this struct in place, so calling it on a copy, such
        /// as a value returned from a property, leaves the original unchanged.
        /// </summary>
        public void FromByteArray(byte[] bytes, int offset)
        {
            long numInSeq = BitConverter.ToInt64(bytes, offset);
            System.Buffer.BlockCopy(bytes, offset + 8, ThreadLocalGuidBytes.Value, 0, 16);
            SeqId = new Guid(ThreadLocalGuidBytes.Value);
            NumInSeq = numInSeq;
        }


        /// <summary>
        /// One 16-byte scratch buffer per thread means concurrent calls never share a buffer and a
        /// read does not allocate one each time. The Guid is built from the bytes before the buffer
        /// is reused.
        /// </summary>
        private static readonly ThreadLocal<byte[]> ThreadLocalGuidBytes = new ThreadLocal<byte[]>(() => new byte[16]);


        public bool Equals(FrameId comparedId)
        {
            return this.SeqId.Equals(comparedId.SeqId) &&
                   this.NumInSeq.Equals(comparedId.NumInSeq);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is FrameId))
                return false;
            FrameId o = (FrameId)obj;
            return this.Equals(o);
        }

        public static bool operator ==(FrameId fr1, FrameId fr2)
        {
            return fr1.Equals(fr2);
        }

        public static bool operator !=(FrameId fr1, FrameId fr2)
        {
            return !(fr1 == fr2);
        }

        /// <summary>
        /// Every value hashes to 0, which keeps equal hashes for equal values; hashed collections
        /// then tell FrameIds apart only through Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// The default value: an empty Guid and NumInSeq 0.
        /// </summary>
        public static FrameId Empty
        {
            get { return new FrameId(); }
        }
    }
}
