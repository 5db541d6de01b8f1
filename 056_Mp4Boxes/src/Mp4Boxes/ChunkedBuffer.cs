using System;
using System.Collections.Concurrent;
using System.CodeDom.Compiler;

using Basic.Exceptions;
using System.Runtime.InteropServices;

namespace Mp4Boxes
{
    /// <summary>
    /// Growable byte accumulator that starts at 64 KiB, grows to page-aligned sizes and is capped
    /// at maxSize bytes.
    /// </summary>
    public class ChunkedBuffer
    {
        private readonly long maxSize;
        private int length;

        private readonly ByteBuffer segment;
        private byte[] buffer = new byte[65536];

        /// <summary>
        /// Создает экземпляр класса по переданному значению ограничения максимального размера в МБ.
        /// <example>Передача значения maxSizeMegabytes = 10 означает, что размер коллекции не может
        /// превысить 10 МБ(10 * 1024 * 1024).</example>
        /// </summary>
        public ChunkedBuffer(int maxSizeMegabytes = 10)
        {
            // Computed in int, so 2048 MB or more overflows before it widens to long.
            maxSize = maxSizeMegabytes * 1024 * 1024;
            // The same segment instance is returned by every ToSegment call and is re-pointed when
            // the buffer grows.
            segment = new ByteBuffer(buffer, 0, 0);
        }

        /// <summary>
        /// Указывает текущее количество байт в коллекции равным нулю.
        /// </summary>
        public void Reset()
        {
            length = 0;
        }

        /// <summary>
        /// Возвращает текущее количество байт в коллекции.
        /// </summary>
        public int Length
        {
            get
            {
                return length;
            }
        }

        /// <summary>
        /// Добавляет последовательность в конец коллекции.
        /// </summary>
        /// <param name="byteDataChunk">Последовательность для добавления в конец коллекции.</param>
        public void Append(ByteBuffer byteDataChunk)
        {
            if (byteDataChunk == null)
            {
                throw new ArgumentNullException(nameof(byteDataChunk));
            }

            AppendRange(byteDataChunk.GetBuffer(), byteDataChunk.GetOffset(), byteDataChunk.GetLength());
        }

        /// <summary>
        /// Добавляет массив байт в конец коллекции.
        /// </summary>
        /// <param name="bytes">Массив байт для добавления в конец коллекции.</param>
        public void Append(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }

            AppendRange(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Добавляет массив байт в конец коллекции начиная с определенного местоположения.
        /// </summary>
        /// <param name="bytes">Массив байт, из которого нужно добавить.</param>
        /// <param name="offset">Индекс входного массива, с которого начинается копирование.</param>
        /// <param name="count">Количество байтов для добавления.</param>
        public void AppendRange(byte[] bytes, int offset, int count)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }

            var newLength = EnsureCapacity(count);
            // EnsureCapacity must run before the copy, because it may replace the array the copy
            // writes into.
            Buffer.BlockCopy(bytes, offset, buffer, length, count);

            length = newLength;
        }

        private int EnsureCapacity(int count)
        {
            var newLength = length + count;
            if (buffer.Length >= newLength)
            {
                return newLength;
            }

            // Growth rounds the needed length up to a page boundary, so the array can be larger
            // than the data.
            var newSize = MemoryAlignment.AlignToPage(newLength);
                
            if (newSize > maxSize)
            {
                // Only growth is checked against the limit; data that fits in the current array is
                // never rejected.
                throw new DataSizeOutOfRangeException("The frame size came out for the maximum permissible size.");
            }
                
            Array.Resize(ref buffer, newSize);
            // After a resize the shared segment must be re-pointed, or it would keep referring to
            // the old array.
            segment.SetBuffer(buffer);

            return newLength;
        }
        
        public void AppendPointer(nint source, int count)
        {
            var newLength = EnsureCapacity(count);
            Marshal.Copy(source, buffer, length, count);

            length = newLength;
        }

        /// <summary>
        /// Извлекает данные и возвращает последовательность, содержащую эти данные.
        /// </summary>
        public ByteBuffer ToSegment()
        {
            // Resets length to zero, so the returned segment's data is overwritten by the next
            // append; callers must finish using it first.
            segment.SetOffset(0);
            segment.SetCount(length);
            
            length = 0;
            return segment;
        }
    }
}
