using System;
using System.Collections.Concurrent;
using System.CodeDom.Compiler;

namespace Mp4Boxes
{
    /// <summary>
    /// Linear byte and pattern searches over arrays and ByteBuffer segments.
    /// </summary>
    public static class ByteSearch
    {
        /// <summary>
        /// Проверяет, начинаются ли данные, содержащиеся в последовательности,
        /// с последовательности значений, заданных в массиве байт.
        /// </summary>
        /// <param name="segment">Последовательность, которая будет проверяться.</param>
        /// <param name="values">Значения, которые будут искаться.</param>
        public static bool SegmentStartsWith(ByteBuffer segment, byte[] values)
        {
            return MatchesAt(
                segment.GetBuffer(),
                segment.GetOffset(),
                segment.GetLength(),
                values);
        }

        /// <summary>
        /// Проверяет, начинаются ли данные, содержащиеся в массиве байт,
        /// с последовательности значений, заданных в другом массиве байт.
        /// </summary>
        /// <param name="buffer">Массив байт, который будет проверяться.</param>
        /// <param name="offset">Смещение в массиве, с которого начинаются данные для поиска.</param>
        /// <param name="count">Количество байт для рассмотрения в буфере.</param>
        /// <param name="values">Значения, которые будут искаться.</param>
        public static bool MatchesAt(byte[] buffer, int offset, int count, byte[] values)
        {
            // An empty values array always matches; a count shorter than values never does.
            if (count < values.Length)
            {
                return false;
            }

            for (var index = 0; index < values.Length; index++)
            {
                // Bytes are read without bounds checks beyond count, so offset + values.Length
                // must lie inside buffer.
                if (values[index] != buffer[offset + index])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Проверяет, заканчиваются ли данные, содержащиеся в последовательности,
        /// последовательностью значений, заданных в массиве байт.
        /// </summary>
        /// <param name="segment">Последовательность, которая будет проверяться.</param>
        /// <param name="values">Значения, которые будут искаться.</param>
        public static bool SegmentEndsWith(ByteBuffer segment, byte[] values)
        {
            if (segment.GetLength() < values.Length)
            {
                return false;
            }

            // Walks values from first to last while reading the segment's final values.Length
            // bytes, for example index 3, 2, 1 for a 3-byte suffix.
            for (var index = values.Length; index > 0; index--)
            {
                if (segment.GetAt(segment.GetLength() - index) != values[values.Length - index])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the pattern at one position with no bounds checks; callers must keep position +
        /// pattern.Length within source.
        /// </summary>
        private static bool IsMatch(byte[] source, int position, byte[] pattern)
        {
            for (var index = 0; index < pattern.Length; index++)
            {
                if (source[position + index] != pattern[index])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Выполняет поиск заданного массива байт в массиве байт начиная с определенного местоположения.
        /// </summary>
        /// <param name="arraySource">Массив байт, в котором нужно выполнить поиск.</param>
        /// <param name="arrayPattern">Целевой массив байт для поиска в источнике.</param>
        /// <param name="startIndex">Индекс входного массива, с которого начинается поиск.</param>
        /// <param name="count">Количество байтов для просмотра.</param>
        public static int IndexOfPattern(byte[] arraySource, byte[] arrayPattern, int startIndex, int count)
        {
            if (arraySource == null)
            {
                throw new ArgumentNullException(nameof(arraySource));
            }

            if (arrayPattern == null)
            {
                throw new ArgumentNullException(nameof(arrayPattern));
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }

            // startIndex may equal the array length, which only matches an empty pattern with
            // count 0.
            if (startIndex < 0 || startIndex > arraySource.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(startIndex));
            }

            // A count shorter than the pattern can never contain a match, so -1 is returned
            // without scanning.
            if (count < arrayPattern.Length)
            {
                return -1;
            }

            // Last start position at which the whole pattern still fits in the window; for example
            // count 10, start 2 and a 4-byte pattern give 8.
            var lastPosition = count + startIndex - arrayPattern.Length;

            for (var position = startIndex; position <= lastPosition; position++)
            {
                if (!IsMatch(arraySource, position, arrayPattern))
                {
                    continue;
                }

                // Returns the first match only; an empty pattern matches at startIndex.
                return position;
            }

            return -1;
        }

        /// <summary>
        /// Определяет, содержатся ли заданные значения в массиве байт.
        /// </summary>
        /// <param name="source">Массив байт, который будет рассмотрен.</param>
        /// <param name="pattern">Целевой массив байт для поиска в источнике.</param>
        public static bool Contains(byte[] source, byte[] pattern)
        {
            // A null source throws NullReferenceException here, before IndexOfPattern's argument
            // check runs.
            return IndexOfPattern(source, pattern, 0, source.Length) != -1;
        }

        /// <summary>
        /// Определяет, содержатся ли заданные значения в последовательности.
        /// </summary>
        /// <param name="source">Последовательность, в которой нужно выполнить поиск.</param>
        /// <param name="pattern">Целевой массив байт для поиска в источнике.</param>
        public static bool Contains(ArchiveReadContext.ByteBuffer source, byte[] pattern)
        {
            return IndexOfPattern(source.GetArray(), pattern, source.GetOffset(), source.GetCount()) != -1;
        }

        /// <summary>
        /// Выполняет поиск заданного значения в массиве байт, начиная с определенного местоположения.
        /// </summary>
        /// <param name="arraySource">Массив байт, в котором нужно выполнить поиск.</param>
        /// <param name="value">Целевое значение для поиска в источнике.</param>
        /// <param name="startIndex">Индекс входного массива, с которого начинается поиск.</param>
        /// <param name="count">Количество байтов для просмотра.</param>
        /// <returns>Возвращается индекс целевого значения в массиве-источнике,
        /// если данные содержатся в массиве, иначе - возвращается -1.</returns>
        public static int IndexOfByte(byte[] arraySource, byte value, int startIndex, int count)
        {
            if (arraySource == null)
            {
                throw new ArgumentNullException(nameof(arraySource));
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }

            if (startIndex < 0 || startIndex > arraySource.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(startIndex));
            }

            // The sum startIndex + count is not checked against the array length; going past the
            // end throws IndexOutOfRangeException.
            for (var position = startIndex; position < count + startIndex; position++)
            {
                if (arraySource[position] != value)
                {
                    continue;
                }

                return position;
            }

            return -1;
        }

        /// <summary>
        /// Выполняет поиск заданного массива байт в последовательности.
        /// </summary>
        /// <param name="segment">Последовательность, в которой нужно выполнить поиск.</param>
        /// <param name="pattern">Целевой массив байт для поиска в источнике.</param>
        public static int SegmentIndexOf(ByteBuffer segment, byte[] pattern)
        {
            return IndexOfPattern(
                segment.GetBuffer(),
                pattern,
                segment.GetOffset(),
                segment.GetLength());
        }

        /// <summary>
        /// Выполняет поиск заданного значения типа uint в массиве байт начиная с определенного местоположения.
        /// </summary>
        /// <param name="arraySource">Массив байт, в котором нужно выполнить поиск.</param>
        /// <param name="startIndex">Индекс входного массива, с которого начинается поиск.</param>
        /// <param name="count">Количество байтов для просмотра.</param>
        /// <param name="value">Значение для поиска в источнике.</param>
        /// <returns>Возвращается индекс целевого значения в массиве-источнике,
        /// если данные содержатся в массиве, иначе - возвращается -1.</returns>
        public static int IndexOfUInt32(byte[] arraySource, int startIndex, int count, uint value)
        {
            if (arraySource == null)
            {
                throw new ArgumentNullException(nameof(arraySource));
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }

            if (startIndex < 0 || startIndex > arraySource.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(startIndex));
            }

            // Positions go up to count + startIndex - 4, so every read takes a full 4 bytes from
            // within the window.
            var lastPosition = count + startIndex - 4;

            for (var position = startIndex; position <= lastPosition; position++)
            {
                // BitConverter uses the machine's byte order, so on little-endian systems value
                // must be given with the byte order reversed.
                if (BitConverter.ToUInt32(arraySource, position) != value)
                {
                    continue;
                }

                return position;
            }

            return -1;
        }

        /// <summary>
        /// Выполняет поиск заданного трёхбайтового значения в массиве байт начиная с определенного местоположения.
        /// </summary>
        /// <param name="arraySource">Массив байт, в котором нужно выполнить поиск.</param>
        /// <param name="startIndex">Индекс входного массива, с которого начинается поиск.</param>
        /// <param name="count">Количество байтов для просмотра.</param>
        /// <param name="value">Значение для поиска в источнике.</param>
        /// <returns>Возвращается индекс целевого значения в массиве-источнике,
        /// если данные содержатся в массиве, иначе - возвращается -1.</returns>
        public static int IndexOfUInt24(byte[] arraySource, int startIndex, int count, uint value)
        {
            if (arraySource == null)
            {
                throw new ArgumentNullException(nameof(arraySource));
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }

            if (startIndex < 0 || startIndex > arraySource.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(startIndex));
            }

            // Positions go up to count + startIndex - 3, so each 3-byte read stays inside the
            // window.
            var lastPosition = count + startIndex - 3;

            for (var position = startIndex; position <= lastPosition; position++)
            {
                // Bytes are combined little-endian: 01 02 03 matches value 0x030201. Bits of value
                // above 24 never match.
                if ((arraySource[position] | (arraySource[position + 1] << 8) | (arraySource[position + 2] << 16)) != value)
                {
                    continue;
                }

                return position;
            }

            return -1;
        }
        
        /// <summary>
        /// Определяет, равны ли массивы байт.
        /// </summary>
        /// <param name="first">Массив байт, который нужно сравнить.</param>
        /// <param name="second">Массив байт, который нужно сравнить.</param>
        public static bool ArrayEquals(byte[] first, byte[] second)
        {
            // Two null arrays count as unequal, and so does one null array.
            if (first == null || second == null)
            {
                return false;
            }

            if (first.Length != second.Length)
            {
                return false;
            }

            var length = first.Length;

            for (var position = 0; position < length; position++)
            {
                if (first[position] != second[position])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Определяет, равны ли массивы байт.
        /// </summary>
        /// <param name="first">Массив байт, который нужно сравнить.</param>
        /// <param name="firstOffset">Смещение в first в байтах.</param>
        /// <param name="firstCount">Количество байтов для сравнения.</param>
        /// <param name="second">Массив байт, который нужно сравнить.</param>
        /// <param name="secondOffset">Смещение в second в байтах.</param>
        /// <param name="secondCount">Количество байтов для сравнения.</param>
        public static bool RangeEquals(byte[] first, int firstOffset, int firstCount, byte[] second, int secondOffset, int secondCount)
        {
            // The range checks run before the counts are compared; a negative offset is not
            // rejected.
            if (first == null || second == null || firstCount > first.Length - firstOffset || secondCount > second.Length - secondOffset)
            {
                return false;
            }
                
            if (firstCount != secondCount)
            {
                return false;
            }

            for (var position = 0; position < firstCount; position++)
            {
                if (first[position + firstOffset] != second[position + secondOffset])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Выполняет вызовы при определении части данных буфера.
        /// </summary>
        /// <param name="action">Делегат, который вызывается при нахождении шаблона.</param>
        /// <param name="buffer">Буфер, для которого выполняется разделение.</param>
        /// <param name="pattern">Шаблон, который будет выделен.</param>
        /// <param name="offset">Смещение в буфере, в котором начинается просмотр.</param>
        /// <param name="count">Длина части, на которой производится поиск. Если 0, то поиск выполняется
        /// до конца буфера.</param>
        public static void ForEachMatch(Action<byte[], int, int> action, byte[] buffer, byte[] pattern, int offset = 0, int count = 0)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            if (offset < 0 || offset >= buffer.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(offset));
            }

            // A count of zero means "up to the end of the buffer", so an empty range cannot be
            // requested.
            if (count == 0)
            {
                count = buffer.Length - offset;
            }

            if (count < 0 || count + offset > buffer.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }
            
            var start = IndexOfPattern(buffer, pattern, offset, count);

            while (start != -1)
            {
                // The next search begins just past the current match and runs to the end of the
                // window.
                var next = IndexOfPattern(buffer, pattern, start + pattern.Length, offset + count - start - pattern.Length);

                // next > 0 is used as "found"; a result of 0 cannot occur here, because the search
                // starts after start.
                if (next > 0)
                {
                    // Each callback gets one match plus the bytes after it, up to the next match;
                    // the last one runs to the end of the window.
                    action(buffer, start, next - start);
                }
                else
                {
                    action(buffer, start, offset + count - start);
                }

                start = next;
            }
        }

        /// <summary>
        /// Проверяет буфер на нули.
        /// </summary>
        /// <param name="buffer">Буфер для проверки на нули.</param>
        /// <param name="offset">Смещение в буфере, в котором начинается проверка.</param>
        /// <param name="count">Длина части, на которой производится проверка</param>
        public static bool IsZeroRange(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            // An empty range throws instead of returning true, so IsZero also throws on an empty
            // array.
            if (count <= 0 || count + offset > buffer.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }

            for (var position = offset; position < offset + count; position++)
            {
                if (buffer[position] != 0)
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Проверяет массив байт на нули.
        /// </summary>
        /// <param name="buffer">Буфер для проверки на нули.</param>
        public static bool IsZero(byte[] buffer)
        {
            return IsZeroRange(buffer, 0, buffer.Length);
        }
        
        /// <summary>
        /// Проверяет, равен ли единице бит с указанным индексом.
        /// </summary>
        /// <param name="value">Число, в котором проверяется бит.</param>
        /// <param name="bitIndex">Индекс бита (начиная с нуля).</param>
        public static bool TestBit(int value, int bitIndex)
        {
            return GetBit(value, bitIndex) == 1;
        }

        /// <summary>
        /// Возвращает значение бита с указанным индексом.
        /// </summary>
        /// <param name="value">Число, из которого берется бит.</param>
        /// <param name="bitIndex">Индекс бита (начиная с нуля).</param>
        public static int GetBit(int value, int bitIndex)
        {
            // Arithmetic shift, so negative values read as 1 for bit indexes above 31 (the shift
            // count is masked to 5 bits).
            return value >> bitIndex & 1;
        }

        public class ByteRange
        {
            public byte[] array;
            public int offset;
            public int length;

            public ByteRange(byte[] array, int offset, int length)
            {
                this.array = array;
                this.offset = offset;
                this.length = length;
            }
        }
    }
}
