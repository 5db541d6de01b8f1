/*
 * Keeps a growable byte array filled from a stream, with read and write positions that derived
 * parsers move while they look for frame borders. Parse attaches the input stream and tries to set
 * a read timeout on the socket beneath it. ReadMore appends bytes at writePosition and grows the
 * array through EnsureCapacity when there is no room. ReadUntilPattern discards data until a given
 * byte pattern starts at readPosition. The helpers keep availableBytes equal to writePosition -
 * readPosition, and EnsureCapacity re-points the shared buffer after each resize.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Reflection;

using Basic.Parsing.TransportLevel;

namespace Mp4Boxes
{
    /// <summary>
    /// Описывает механизм работы с данными по соответствующему транспортному протоколу 
    /// </summary>
    public abstract class FrameParserBase : ITransportParser
    {
        #region Переменные класса ParserBase

        /// <summary>
        /// Сегмент с данными кадра.
        /// </summary>
        protected readonly ByteBuffer buffer;

        /// <summary>
        /// Поток с данными.
        /// </summary>
        protected Stream stream;

        /// <summary>
        /// Буфер для чтения из потока.
        /// </summary>
        protected byte[] rawBuffer;

        /// <summary>
        /// Наибольшая длина границы кадра.
        /// </summary>
        protected int maxBorderLength;

        /// <summary>
        /// Позиция записи в буфер.
        /// </summary>
        protected int writePosition;

        /// <summary>
        /// Количество непрочитанных байт в буфере.
        /// </summary>
        protected int availableBytes;

        /// <summary>
        /// Позиция чтения из буфера.
        /// </summary>
        protected int readPosition;

        private string label;

        protected DeviceDumper context;

        /// <summary>
        /// Текущий размер буфера.
        /// </summary>
        protected int bufferCapacity = 262144;

        #endregion

        /// <summary>
        /// Получить тип парсера.
        /// </summary>
        public abstract ParserType ParserType { get; }

        protected string GetLabel()
        {
            return label;
        }

        protected void SetLabel(string value)
        {
            label = value;
        }

        /// <summary>
        /// Конструктор класса ParserBase.
        /// </summary>
        protected FrameParserBase()
        {
            rawBuffer = new byte[bufferCapacity];
            // The array and the ByteBuffer view over it start empty, with offset and count zero;
            // derived parsers set offset and count when they hand out a frame.
            buffer = new ByteBuffer(rawBuffer, 0, 0);
            readPosition = 0;
            writePosition = 0;
            availableBytes = 0;
        }

        /// <summary>
        /// Инициализация процесса парсинга.
        /// </summary>
        /// <param name="parameters">Параметры разбора.</param>
        public virtual void Parse(ParserParametersBase parameters)
        {
            // parameters must not be null, since reading InputStream from a null reference throws
            // NullReferenceException. The stream is kept for all later ReadMore calls.
            stream = parameters.InputStream;

            // If the stream lacks the expected private fields, only a warning is logged, and
            // reading goes on with the stream's own timeout.
            SetNetworkReadTimeout(stream);
        }

        /// <summary>
        /// Дочитать из потока в буфер.
        /// </summary>
        protected void ReadMore(int count)
        {
            // A zero count returns before touching the stream, so no read is issued and no
            // end-of-stream check happens.
            if (count == 0)
                return;

            EnsureCapacity(count);

            // Stream.Read may return fewer than count bytes, and only the bytes actually read
            // advance writePosition. A result of zero means the stream has ended and is raised as
            // EndOfStreamException, which stops the callers' read loops.
            int readBytes = stream.Read(rawBuffer, writePosition, count);
            if (readBytes == 0)
                throw new EndOfStreamException("The end of the flow will reach");

            writePosition += readBytes;
            // Recomputed from both positions, so it stays equal to writePosition - readPosition.
            availableBytes = writePosition - readPosition;
        }

        /// <summary>
        /// Увеличить буфер так, чтобы в него поместилось ещё count байт.
        /// </summary>
        protected void EnsureCapacity(int count)
        {
            // Each pass grows the array by exactly count, so one pass is usually enough. Example:
            // capacity 262144, writePosition 200000 and count 102400 leave 62144 free, which is
            // too little; the array becomes 364544 and the loop ends with 164544 free.
            while (bufferCapacity - writePosition < count)
            {
                // The limit is checked on the size before growing, so the array may end up
                // somewhat larger than 20971520 bytes; only a further growth attempt throws.
                if (bufferCapacity > 20971520)
                    throw new IOException("Buffer frames reached " + bufferCapacity.ToString(CultureInfo.InvariantCulture) + " B (camera shut incorrect data)");

                Array.Resize(ref rawBuffer, bufferCapacity + count);
                // The ByteBuffer wraps the array itself, and Array.Resize allocates a new array,
                // so the view must be re-pointed or it would keep reading the old one.
                buffer.SetBuffer(rawBuffer);
                bufferCapacity += count;
            }
        }

        /// <summary>
        /// Увеличить массив шагами по growth байт.
        /// </summary>
        protected void ExpandBuffer(ref byte[] array, int capacity, int used, int growth)
        {
            // Example: capacity 1000, used 950 and growth 100 take one pass to 1100, which leaves
            // 150 free. capacity is a value parameter, so the caller has to take the new length
            // from array.Length.
            for (; capacity - used < growth; capacity += growth)
            {
                if (capacity > 20971520)
                    throw new IOException("Buffer frames reached " + capacity.ToString(CultureInfo.InvariantCulture) + " B (camera shut incorrect data)");

                Array.Resize(ref array, capacity + growth);
                buffer.SetBuffer(rawBuffer);
            }
        }

        /// <summary>
        /// Читать поток, пока в буфере не найдётся шаблон.
        /// </summary>
        protected void ReadUntilPattern(byte[] pattern)
        {
            bool found = false;

            while (!found)
            {
                // A match needs at least pattern.Length unread bytes, so reading continues until
                // that many are available.
                while (availableBytes < pattern.Length)
                {
                    // When fewer than 102400 bytes remain past writePosition, the unread bytes are
                    // slid to the front first, so the array is reused instead of grown on every
                    // read.
                    if (bufferCapacity - writePosition < 102400)
                    {
                        Buffer.BlockCopy(rawBuffer, readPosition, rawBuffer, 0, availableBytes);
                        readPosition = 0;
                        writePosition = availableBytes;
                    }

                    ReadMore(102400);
                }

                // On a match, readPosition jumps to the pattern's first byte and everything before
                // it is dropped.
                int patternIndex = ByteSearch.IndexOfPattern(rawBuffer, pattern, readPosition, availableBytes);
                if (patternIndex != -1)
                {
                    readPosition = patternIndex;
                    availableBytes = writePosition - readPosition;
                    found = true;
                }
                else
                {
                    // Keeps the last pattern.Length - 1 bytes, which may hold the start of a
                    // pattern split across two reads. Example: a 4-byte pattern with 10 unread
                    // bytes keeps 3; with only 2 unread bytes it keeps both.
                    int tailLength = availableBytes < pattern.Length - 1 ? availableBytes : pattern.Length - 1;
                    Buffer.BlockCopy(rawBuffer, writePosition - tailLength, rawBuffer, 0, tailLength);
                    availableBytes = writePosition = tailLength;
                    readPosition = 0;
                }
            }

            // Reads until maxBorderLength bytes are available from the pattern start, so a derived
            // parser can inspect a whole border without another read.
            while (availableBytes < maxBorderLength)
                ReadMore(102400);
        }

        /// <summary>
        /// Установить таймаут чтения сетевого потока, лежащего под HTTP-потоком.
        /// </summary>
        private static void SetNetworkReadTimeout(Stream dataSource)
        {
            // Walks the private members named _connection and then _stream by reflection; any
            // lookup that fails logs a warning and leaves the timeout unchanged.
            FieldInfo connectionField = dataSource.GetType().GetField("_connection", BindingFlags.Instance | BindingFlags.NonPublic);
            if (connectionField == null)
            {
                LogHelper.LogWarning("Can not get connection field of stream. Probably stream is not HttpContentStream.");
                return;
            }

            object connection = connectionField.GetValue(dataSource);
            if (connection == null)
            {
                LogHelper.LogWarning("Can not get connection field value of stream.");
                return;
            }

            FieldInfo streamField = connection.GetType().GetField("_stream", BindingFlags.Instance | BindingFlags.NonPublic);
            if (streamField == null)
            {
                LogHelper.LogWarning("Can not get stream field.");
                return;
            }

            NetworkStream networkStream = streamField.GetValue(connection) as NetworkStream;
            if (networkStream == null)
            {
                LogHelper.LogWarning("Stream is not network stream.");
                return;
            }

            // 15000 ms. A read that waits longer throws IOException from NetworkStream instead of
            // blocking indefinitely.
            networkStream.ReadTimeout = 15000;
        }
    }
}
