/*
 * Keeps the buffer state for parsers that read a stream in blocks: the bytes from currentPos up to
 * dataSize have been read but not yet consumed, and tailSize holds their count. UpdateBuffer
 * appends blocking reads after dataSize and grows the buffer through CheckAndResize when needed.
 * Subclasses such as MainParser override GetNextData to consume whole messages; this base version
 * just returns null.
 */
using System;
using System.Diagnostics;
using System.IO;
using CydaTra.Utils;
using System.Threading;


namespace CydaTra
{
    public class GeneralParser
    {
        protected Stream stream;
        protected byte[] buffer;
        /// <summary>
        /// Growth stops with an IOException once the buffer has already grown past this size.
        /// </summary>
        protected const int MaxBuffSize = 20971520; //20МБ (Заодно фиксируем нестыковку в протоколе камеры)
        protected int MinReceivedBytes;
        /// <summary>
        /// Block size that MainParser requests per read (50 KiB); it also decides when the unread
        /// tail is moved to the start of the buffer.
        /// </summary>
        protected const int maxRead = 51200;

        protected int dataSize;
        protected int tailSize;
        protected int currentPos;

        protected int buffSize = 256 * 1024;
        /// <summary>
        /// Total bytes read over the parser's life; only UpdateBuffer adds to it.
        /// </summary>
        protected Int64 fullCount = 0;

        ManualResetEvent _readEvent = new ManualResetEvent(false);

        public GeneralParser(Stream stream)
        {
            this.stream = stream;
            buffer = new byte[buffSize];
            currentPos = 0;
            dataSize = 0;
            tailSize = 0;
        }


        private void ReadCallBack(IAsyncResult asyncResult)
        {
            CheckAndResize(buffSize - dataSize < maxRead ? buffSize - dataSize : maxRead);
            if (!stream.CanRead)
                return;
            int readed = stream.EndRead(asyncResult);
            if (readed <= 0)
            {
                stream.Close();
                return;
            }
            dataSize = readed;
            tailSize = dataSize - currentPos;
            stream.BeginRead(buffer, dataSize, maxRead < buffSize - dataSize ? maxRead : buffSize - dataSize, ReadCallBack, null);
        }

        private void CallBack(IAsyncResult asyncResult)
        {
            _readEvent.Set();
        }

        /// <summary>
        /// Reads at most portion bytes at dataSize after making room. Stream.Read may return fewer
        /// bytes, and 0 marks the end of the stream, which MainParser turns into a null result.
        /// </summary>
        public int UpdateBuffer(int portion)
        {
            CheckAndResize(portion);
            int readed = 0;
            int updateBufferStart = Environment.TickCount;
            readed = stream.Read(buffer, dataSize, portion);
            
            int updateBufferStop = Environment.TickCount;
            // A read that blocks longer than 500 ms is reported through Debugger.Log, which only
            // writes when a debugger is attached.
            if (updateBufferStop - updateBufferStart > 500)
            {
                Debugger.Log(0, "Debug", "\n Delay=" + (updateBufferStop - updateBufferStart).ToString() + " in stream.Read() " + DateTime.Now.ToString("yyyy.MM.dd-hh:mm:ss.fff"));
            }

            dataSize += readed;
            tailSize = dataSize - currentPos;
            fullCount += readed;
            return readed;
        }

        /// <summary>
        /// Grows the buffer by portion at a time until at least portion bytes are free after
        /// dataSize. For example, with size 262144, dataSize 250000 and portion 51200, only 12144
        /// bytes are free, so one step grows it to 313344, leaving 63344 free.
        /// </summary>
        public void CheckAndResize(int portion)
        {
            while (buffSize - dataSize < portion)
            {
                if (buffSize > MaxBuffSize)
                {
                    throw new IOException("Буффер кадров достиг " + buffSize + " б (камера шлёт неверные данные)");
                }
                Array.Resize(ref buffer, buffSize + portion);
                buffSize += portion;
            }
        }

        public void CheckAndResize(byte[] buff, int _buffSize, int _dataSize, int portion)
        {
            while (_buffSize - _dataSize < portion)
            {
                if (_buffSize > MaxBuffSize)
                {
                    throw new IOException("Буффер кадров достиг " + _buffSize + " б (камера шлёт неверные данные)");
                }
                Array.Resize(ref buff, _buffSize + portion);
                _buffSize += portion;
            }
        }

        public virtual byte[] GetNextData()
        {
            return null;
        }
    }
}
