using System;
using AgentCore;

namespace Gardalor.ReusableStorages
{
    [Serializable]
    [TrustedSerializable]
    public class ReferencedBytes : IReferencedBytes, IReferenceCopyable, IDisposable
    {
        private AgentCore.ReusableArraySegment<byte> _bytesReusable;

        public int Offset
        {
            get
            {
                if (_bytesReusable == null)
                    throw new ObjectDisposedException("_bytesReusable == null");
                return _bytesReusable.GetOffset();
            }
        }

        public int Length
        {
            get
            {
                if (_bytesReusable == null)
                    throw new ObjectDisposedException("_bytesReusable == null");
                return _bytesReusable.GetCount();
            }
        }

        public byte[] Buffer
        {
            get
            {
                if (_bytesReusable == null)
                    throw new ObjectDisposedException("_bytesReusable == null");
                return _bytesReusable.GetArray();
            }
        }

        public byte this[int relativeIndex]
        {
            get
            {
                if (_bytesReusable == null)
                    throw new ObjectDisposedException("_bytesReusable == null");
                return Buffer[Offset + relativeIndex];
            }

            set
            {
                if (_bytesReusable == null)
                    throw new ObjectDisposedException("_bytesReusable == null");
                Buffer[Offset + relativeIndex] = value;
            }
        }

        public ReferencedBytes(AgentCore.ReusableArraySegment<byte> bytesReusable)
        {
            if (bytesReusable == null)
                throw new ArgumentNullException("bytesReusable");
            _bytesReusable = bytesReusable;
        }

        public IReferencedBytes CreateReferencedBytesCopy()
        {
            return (IReferencedBytes)CreateReferencedCopy();
        }

        public IReferencedBytes CreateSubReferencedBytes(int startIndex, int length)
        {
            return SubReferencedBytes.Create(this, startIndex, length);
        }

        public void Dispose()
        {
            if (_bytesReusable != null)
            {
                _bytesReusable.DecreaseRate(1);
                _bytesReusable = null;
            }
        }

        public byte[] GetBytesCopy()
        {
            return _bytesReusable.ToArray();
        }

        public void AddConsumers(int cnt)
        {
            _bytesReusable.IncreaseRate(cnt);
        }

        public void DelConsumers(int cnt)
        {
            _bytesReusable?.DecreaseRate(cnt);
        }

        public AgentCore.IReferenceCopyable CreateReferencedCopy()
        {
            if (_bytesReusable == null)
                throw new ObjectDisposedException("_bytesReusable == null");
            _bytesReusable.IncreaseRate(1);
            return new ReferencedBytes(_bytesReusable);
        }

        public AgentCore.ReusableArraySegment<byte> AsReusableArray()
        {
            if (_bytesReusable == null)
                throw new ObjectDisposedException("_bytesReusable == null");
            return _bytesReusable;
        }
    }
}
