using System.Collections.Concurrent;
using System.CodeDom.Compiler;

namespace Mp4Boxes
{
    /// <summary>
    /// Maps a logical byte index to the physical index that BitReader actually reads.
    /// </summary>
    public abstract class BitContextModel
    {
        /// <summary>
        /// Возвращает индекс байта, из которого нужно читать.
        /// </summary>
        /// <param name="reader">Буфер.</param>
        /// <param name="byteIndex">Смещение в буфере в байтах.</param>
        public abstract int Predict(
            BitReader reader,
            int byteIndex);
    }
}
