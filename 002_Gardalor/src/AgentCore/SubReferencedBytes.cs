using System;

using Gardalor;
using AgentCore;
using Gardalor.Network.WebSockets;

namespace AgentCore
{
    public class SubReferencedBytes : IReferencedBytes, IReferenceCopyable, IDisposable
    {
        readonly int _startIndex;
        readonly int _length;
        readonly IReferencedBytes _referencedBytes;

        public byte this[int index]
        {
            get { return _referencedBytes[_startIndex + index]; }

            set { _referencedBytes[_startIndex + index] = value; }
        }

        public static IReferencedBytes Create(IReferencedBytes rb, int startIndex, int length)
        {
            return new SubReferencedBytes(rb, startIndex, length);
        }

        SubReferencedBytes(IReferencedBytes rb, int startIndex, int length)
        {
            if (rb == null)
                throw new ArgumentNullException("referencedBytes");
            if ((startIndex < 0) || (startIndex > rb.Length))
                throw new ArgumentOutOfRangeException("startIndex");
            if ((length < 0) || (startIndex + length > rb.Length))
                throw new ArgumentOutOfRangeException("length");

            _startIndex = startIndex;
            _length = length;

            _referencedBytes = (IReferencedBytes) rb.CreateReferencedCopy();
        }

        public void Dispose()
        {
            _referencedBytes.Dispose();
        }

        public IReferenceCopyable CreateReferencedCopy()
        {
            return Create(_referencedBytes, _startIndex, _length);
        }

        public int Offset
        {
            get { return _referencedBytes.Offset + _startIndex; }
        }

        public int Length
        {
            get { return _length; }
        }

        public byte[] Buffer
        {
            get { return _referencedBytes.Buffer; }
        }

        public IReferencedBytes CreateReferencedBytesCopy()
        {
            return Create(_referencedBytes, _startIndex, _length);
        }

        public IReferencedBytes CreateSubReferencedBytes(int startIndex, int length)
        {
            return Create(this, startIndex, length);
        }
    }
}
