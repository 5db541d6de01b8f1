using System.Collections.Concurrent;
using System.CodeDom.Compiler;

namespace Mp4Boxes
{
    public static class BitOps
    {
        /// <summary>
        /// Устанавливает биты начиная с указанного индекса (начиная с нуля).
        /// </summary>
        /// <param name="value">Число, в котором нужно установить биты.</param>
        /// <param name="bitIndex">Индекс первого устанавливаемого бита (начиная с нуля).</param>
        /// <param name="bits">Значение, которое нужно установить битам.</param>
        public static int SetBitField(int value, int bitIndex, int bits)
        {
            // Only ORs bits in, never clears them; bits already set in that field stay set.
            return value | (bits << bitIndex);
        }

        /// <summary>
        /// Устанавливает бит по указанному индексу.
        /// </summary>
        /// <param name="value">Число, в котором нужно установить бит.</param>
        /// <param name="bitIndex">Индекс устанавливаемого бита (начиная с нуля).</param>
        public static int SetBit(int value, int bitIndex)
        {
            // C# masks the shift count to its low 5 bits, so bitIndex 32 acts on bit 0.
            return value | (1 << bitIndex);
        }

        /// <summary>
        /// Сбрасывает бит по указанному индексу.
        /// </summary>
        /// <param name="value">Число, в котором нужно сбросить бит.</param>
        /// <param name="bitIndex">Индекс сбрасываемого бита (начиная с нуля).</param>
        public static int ClearBit(int value, int bitIndex)
        {
            // ~(1 << bitIndex) keeps every other bit, for example ClearBit(0b111, 1) gives 0b101.
            return value & ~(1 << bitIndex);
        }

        /// <summary>
        /// Инвертирует бит по указанному индексу.
        /// </summary>
        /// <param name="value">Число, в котором нужно инвертировать бит.</param>
        /// <param name="bitIndex">Индекс инвертируемого бита (начиная с нуля).</param>
        public static int ToggleBit(int value, int bitIndex)
        {
            return value ^ (1 << bitIndex);
        }

        /// <summary>
        /// Проверяет, установлен ли бит по указанному индексу.
        /// </summary>
        /// <param name="value">Число, в котором нужно проверить бит.</param>
        /// <param name="bitIndex">Индекс проверяемого бита (начиная с нуля).</param>
        public static int TestMask(int value, int bitIndex)
        {
            // Returns the masked value rather than 0 or 1; for example TestMask(8, 3) gives 8. Bit
            // 31 gives a negative number.
            return value & (1 << bitIndex);
        }
    }
}
