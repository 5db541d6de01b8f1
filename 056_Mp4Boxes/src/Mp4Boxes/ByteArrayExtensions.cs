using System;
using System.Collections.Concurrent;
using System.CodeDom.Compiler;

namespace Mp4Boxes
{
    /// <summary>
    /// Helpers that join byte arrays into one new array.
    /// </summary>
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Формирует массив байт из нескольких переданных массивов.
        /// </summary>
        /// <param name="arrays">Массивы байт.</param>
        public static byte[] Concat(params byte[][] arrays)
        {
            var totalLength = 0;

            // A null element in arrays throws NullReferenceException; an empty argument list
            // returns an empty array.
            foreach (var array in arrays)
            {
                totalLength = totalLength + array.Length;
            }

            var result = new byte[totalLength];
            var position = 0;

            foreach (var array in arrays)
            {
                // Arrays are copied in argument order, with each one starting where the previous
                // one ended.
                Buffer.BlockCopy(array, 0, result, position, array.Length);
                position = position + array.Length;
            }

            return result;
        }
        
        /// <summary>
        /// Конкатенирует переданные массивы байт.
        /// </summary>
        /// <param name="first">Массив байт.</param>
        /// <param name="second">Массив байт.</param>
        /// <returns>Новый массив байт.</returns>
        public static byte[] ConcatWith(this byte[] first, byte[] second)
        {
            // Neither argument may be null; the result is always a new array, even when one input
            // is empty.
            var result = new byte[first.Length + second.Length];

            Buffer.BlockCopy(first, 0, result, 0, first.Length);
            Buffer.BlockCopy(second, 0, result, first.Length, second.Length);

            return result;
        }
    }
}
