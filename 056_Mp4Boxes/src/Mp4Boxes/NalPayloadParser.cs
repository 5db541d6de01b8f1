/*
 * Splits packet payloads into NAL units in three ways: length-prefixed aggregates, aggregates with
 * a three-byte per-unit header, and start/end-flagged fragments that are joined across calls. All
 * three fill and return the same _units list, so a caller must finish with the result before the
 * next call. Fragment reassembly keeps state between calls in _fragmentBuffer and
 * _waitingForStart, and ResetReassembly clears it.
 */
using System.Collections.Generic;

namespace Mp4Boxes
{
    internal class NalPayloadParser
    {
        private readonly List<ByteBuffer> _units = new List<ByteBuffer>();
        private readonly ChunkedBuffer _fragmentBuffer = new ChunkedBuffer(10);
        private readonly ByteBuffer _singleUnit = new ByteBuffer();
        /// <summary>
        /// True until a start fragment is seen; while it is set, middle and end fragments are
        /// ignored.
        /// </summary>
        private bool _waitingForStart = true;

        public List<ByteBuffer> ParseLengthPrefixedUnits(byte[] buffer, int offset, int count, int headerLength)
        {
            _units.Clear();
            int end = offset + count;
            // Skips one byte plus headerLength before the first size field.
            offset += 1 + headerLength;
            while (offset < end)
            {
                if (end - offset < 2)
                {
                    break;
                }
                // Each unit is preceded by a big-endian 16-bit size; for example, bytes 0x01 0x2C
                // give 300.
                int size = buffer[offset + 1] | (buffer[offset] << 8);
                offset += 2;
                // A truncated size field or unit ends parsing, and the units found so far are
                // still returned.
                if (size > end - offset)
                {
                    break;
                }
                _units.Add(new ByteBuffer(buffer, offset, size));
                offset += size;
            }
            return _units;
        }

        public List<ByteBuffer> ParseThreeByteHeaderUnits(byte[] buffer, int offset, int count, int headerLength)
        {
            _units.Clear();
            int end = offset + count;
            offset += 3;
            while (offset < end)
            {
                if (end - offset < 3 + headerLength)
                {
                    break;
                }
                // The size comes from the first two bytes of each three-byte header; the third
                // byte and the headerLength bytes after it are skipped without being read.
                int size = buffer[offset + 1] | (buffer[offset] << 8);
                offset += 3 + headerLength;
                if (size > end - offset)
                {
                    break;
                }
                _units.Add(new ByteBuffer(buffer, offset, size));
                offset += size;
            }
            return _units;
        }

        /// <summary>
        /// Bit 0x80 of the second byte marks a start fragment and bit 0x40 an end fragment. A unit
        /// is returned only when an end fragment completes it, or when a single fragment has both
        /// bits set.
        /// </summary>
        public List<ByteBuffer> ReassembleFragments(byte[] buffer, int offset, int count, int headerLength)
        {
            _units.Clear();
            byte fragmentHeader = buffer[offset + 1];
            bool isStart = (fragmentHeader & 0x80) != 0;
            bool isEnd = (fragmentHeader & 0x40) != 0;

            if (isStart)
            {
                _waitingForStart = false;
                _fragmentBuffer.Reset();
                // Builds a one-byte unit header in the input buffer itself from the top three bits
                // of the first byte and the low five bits of the second: 0x7C and 0x85 give 0x60 +
                // 0x05 = 0x65. This changes the caller's buffer.
                buffer[offset + headerLength + 1] = (byte)((buffer[offset] & 0xE0) + (buffer[offset + 1] & 0x1F));
                if (!isEnd)
                {
                    _fragmentBuffer.AppendRange(buffer, offset + headerLength + 1, count - headerLength - 1);
                }
                else
                {
                    // A fragment that is both start and end is returned through the reused
                    // _singleUnit, which points into the caller's buffer.
                    _singleUnit.Buffer = buffer;
                    _singleUnit.Offset = offset + headerLength + 1;
                    _singleUnit.Count = count - headerLength - 1;
                    _units.Add(_singleUnit);
                }
                return _units;
            }

            // Fragments that arrive without a preceding start are dropped until the next start
            // fragment.
            if (_waitingForStart)
            {
                return _units;
            }

            // Later fragments skip the headerLength + 2 header bytes and append only their
            // payload.
            _fragmentBuffer.AppendRange(buffer, offset + headerLength + 2, count - headerLength - 2);
            if (isEnd)
            {
                _units.Add(_fragmentBuffer.ToSegment());
                _waitingForStart = true;
            }
            return _units;
        }

        /// <summary>
        /// Drops any partly joined unit; fragments are then ignored until the next start fragment.
        /// </summary>
        public void ResetReassembly()
        {
            _waitingForStart = true;
            _fragmentBuffer.Reset();
        }
    }
}
