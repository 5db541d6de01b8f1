/*
 * A byte range view over another IReferencedBytes that shares that parent's buffer. The
 * constructor checks the range against the parent and keeps its own referenced copy of the parent,
 * which Dispose disposes. Indexes and Offset are shifted by the start index, and views of views
 * wrap the current view, so start indexes add up along the chain.
 */
using System;

namespace Gardalor.ReusableStorages
{
    public class SubReferencedBytes : IReferencedBytes
    {
        private readonly int _startIndex;
        private readonly int _length;
        private readonly IReferencedBytes _referencedBytes;

        public byte this[int relativeIndex]
        {
            get
            {
                // Reads parent[startIndex + relativeIndex], so with start 4, this[2] is parent[6];
                // relativeIndex is not checked against Length here.
                return _referencedBytes[_startIndex + relativeIndex];
            }
            set
            {
                _referencedBytes[_startIndex + relativeIndex] = value;
            }
        }

        public static IReferencedBytes CreateSubReferencedBytes(IReferencedBytes referencedBytes, int startIndex, int length)
        {
            return new SubReferencedBytes(referencedBytes, startIndex, length);
        }

        private SubReferencedBytes(IReferencedBytes referencedBytes, int startIndex, int length)
        {
            if (referencedBytes == null)
                throw new ArgumentNullException(nameof(referencedBytes));
            // With a parent Length of 10, start 4 and length 6 pass, start 4 and length 7 throw,
            // and start 10 with length 0 gives an empty view.
            if (startIndex < 0 || startIndex > referencedBytes.Length)
                throw new ArgumentOutOfRangeException(nameof(startIndex));
            if (length < 0 || startIndex + length > referencedBytes.Length)
                throw new ArgumentOutOfRangeException(nameof(length));
            _startIndex = startIndex;
            _length = length;
            _referencedBytes = (IReferencedBytes)referencedBytes.CreateReferencedCopy();
        }

        public void Dispose()
        {
            _referencedBytes.Dispose();
        }

        public IReferencedData CreateReferencedCopy()
        {
            return CreateSubReferencedBytes(_referencedBytes, _startIndex, _length);
        }

        /// <summary>
        /// Absolute position in Buffer: a parent Offset of 10 and a start of 4 give 14.
        /// </summary>
        public int Offset => _referencedBytes.Offset + _startIndex;

        public int Length => _length;

        public byte[] Buffer => _referencedBytes.Buffer;

        public IReferencedBytes CreateReferencedBytesCopy()
        {
            return CreateSubReferencedBytes(_referencedBytes, _startIndex, _length);
        }

        public IReferencedBytes CreateSubReferencedBytes(int startIndex, int length)
        {
            // Passes this, so the range is checked against this view's Length and the new view's
            // Offset adds both start indexes.
            return CreateSubReferencedBytes(this, startIndex, length);
        }
    }
}
