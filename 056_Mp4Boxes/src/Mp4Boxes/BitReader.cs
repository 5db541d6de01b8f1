/*
 * Reads bits most-significant-first from the window of Buffer that starts at ByteOffset and spans
 * BufferLength bytes, and tracks a bit position counted from the start of that window. Every read
 * goes through ReadBit, which asks the context model which byte to take the bit from. ReadBits,
 * ReadByte, ReadUInt and the exp-Golomb readers are built on ReadBit and pass its -1 end-of-data
 * result upward.
 */
using System;
using System.Collections.Concurrent;
using System.CodeDom.Compiler;

namespace Mp4Boxes
{
    public class BitReader
    {
        /// <summary>
        /// Bit index relative to the window start, not to Buffer[0]; ByteOffset is added only when
        /// a byte is fetched.
        /// </summary>
        private int bitPosition;
        
        public int BitPosition
        {
            get
            {
                return bitPosition;
            }
            set
            {
                bitPosition = value;
            }
        }

        private int byteOffset;
        
        public int ByteOffset
        {
            get
            {
                return byteOffset;
            }
            set
            {
                byteOffset = value;
            }
        }

        private byte[] buffer;
        
        public byte[] Buffer
        {
            get
            {
                return buffer;
            }
            set
            {
                buffer = value;
            }
        }

        /// <summary>
        /// Window size in bytes; ReadBit reports end of data once bitPosition / 8 reaches it.
        /// </summary>
        private int bufferLength;
        
        public int BufferLength
        {
            get
            {
                return bufferLength;
            }
            set
            {
                bufferLength = value;
            }
        }

        /// <summary>
        /// Maps the logical byte index to the index that is actually read; it receives the reader,
        /// so it can inspect the reader's state.
        /// </summary>
        private readonly BitContextModel contextModel;

        /// <summary>
        /// Leaves Buffer null and BufferLength 0, so ReadBit returns -1 until both are set.
        /// </summary>
        public BitReader(BitContextModel contextModel)
        {
            this.contextModel = contextModel;
        }
        
        public BitReader(byte[] buffer, int offset, int length, BitContextModel contextModel)
        {
            Buffer = buffer;
            byteOffset = offset;
            BufferLength = length;
            this.contextModel = contextModel;
        }

        /// <summary>
        /// Возвращает один бит или значение -1, если получен конец файла.
        /// </summary>
        public int ReadBit()
        {
            var byteIndex = bitPosition / 8;

            // The bounds check runs on the logical index before Predict remaps it, and a -1 result
            // does not advance the position.
            if (byteIndex >= BufferLength)
            {
                return -1;
            }

            byteIndex = contextModel.Predict(this, byteIndex);

            // Bit 0 of each byte is its top bit: at bitPosition 10 the byte index is 1 and the
            // shift is 7 - 2 = 5.
            var shift = 7 - bitPosition % 8;
            var result = Buffer[byteOffset + byteIndex] >> shift & 1;

            bitPosition++;

            return result;
        }

        /// <summary>
        /// Возвращает заданное количество битов.
        /// </summary>
        public int ReadBits(int count)
        {
            int result;

            // Earlier bits are shifted left as each new bit is ORed in, so the first bit read ends
            // up highest. A count of 0 returns 0, and bits consumed before a -1 stay consumed.
            for (result = 0; count > 0; count--)
            {
                result <<= 1;
                var bit = ReadBit();

                if (bit == -1)
                {
                    return bit;
                }

                result |= bit;
            }

            return result;
        }

        /// <summary>
        /// Возвращает значение байта.
        /// </summary>
        public int ReadByte()
        {
            return ReadBits(8);
        }

        /// <summary>
        /// Возвращает беззнаковое число в экспоненциальном коде Голомба.
        /// </summary>
        public int ReadUnsignedExpGolomb()
        {
            int leadingZeros;

            // Counts zero bits until the first 1, stopping after 31 zeros. The 1 itself is
            // consumed and is not part of the suffix.
            for (leadingZeros = 0; leadingZeros < 31; leadingZeros++)
            {
                var bit = ReadBit();

                if (bit == -1)
                {
                    return bit;
                }

                if (bit != 0)
                {
                    break;
                }
            }

            if (leadingZeros <= 0)
            {
                return 0;
            }

            var result = ReadBits(leadingZeros);

            if (result == -1)
            {
                return -1;
            }
                
            // For 00101 there are 2 zeros and the suffix 01 is 1, so the result is (1 << 2) - 1 +
            // 1 = 4.
            return (1 << leadingZeros) - 1 + result;
        }

        /// <summary>
        /// Возвращает кодированное значение со знаком.
        /// </summary>
        public int ReadSignedExpGolomb()
        {
            var result = ReadUnsignedExpGolomb();

            if (result == -1)
            {
                return result;
            }

            // Odd codes give +1 and even codes give -1. Code 3 gives (1 + 1) * 1 = 2, code 4 gives
            // (2 + 0) * -1 = -2, and code 0 gives 0.
            var sign = ((result & 1) << 1) - 1;
            result = ((result >> 1) + (result & 1)) * sign;

            return result;
        }

        /// <summary>
        /// Возвращает заданное количество бит в виде значения без знака.
        /// </summary>
        public uint ReadUInt(int count)
        {
            // The end-of-data result -1 becomes 4294967295 after the cast.
            return (uint) ReadBits(count);
        }

        /// <summary>
        /// Устанавливает позицию на начало следующего байта.
        /// </summary>
        public void AlignToByte()
        {
            // This always moves forward to the next boundary, even when the position is already
            // aligned: 13 becomes 16, and 16 becomes 24.
            BitPosition = BitPosition / 8 * 8 + 8;
        }

        /// <summary>
        /// Возвращает True, если позиция выровнена по границе байта.
        /// </summary>
        public bool IsByteAligned()
        {
            return bitPosition % 8 == 0;
        }
    }
}
