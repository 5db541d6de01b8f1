/*
 * Immutable key pairing a channel stream type with a reader Guid, with value equality so that two
 * keys built from the same pair match as dictionary or set keys.
 */
using Gardalor.IpDevices;
using System;

namespace FrameDecoding
{
    class ChannelReaderKey
    {
        private readonly ChannelStreamTypes _channelType;
        private readonly Guid _readerId;
        public ChannelStreamTypes ChannelType { get { return _channelType; } }
        public Guid ReaderId { get { return _readerId; } }
        public ChannelReaderKey(ChannelStreamTypes channelType, Guid readerId)
        {
            _channelType = channelType;
            _readerId = readerId;
        }
        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            if (ReferenceEquals(this, obj)) { return true; }
            if (obj.GetType() != GetType()) { return false; }
            return IsEqualTo((ChannelReaderKey)obj);
        }
        public override int GetHashCode()
        {
            // The enum value is multiplied by 397 and XORed with the Guid hash, so keys with the
            // same reader but different channel types usually hash differently; for example, type
            // 2 contributes 794 before the XOR.
            return ((int)ChannelType * 397) ^ ReaderId.GetHashCode();
        }
        protected bool IsEqualTo(ChannelReaderKey other)
        {
            if (ChannelType != other.ChannelType) { return false; }
            return ReaderId.Equals(other.ReaderId);
        }
    }
}
