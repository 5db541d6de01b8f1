using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Diagnostics;
using System.IO;

namespace ServerCore
{
    /// <summary>
    /// Reads a stream into a growing buffer for a parser: buffer[reqStart .. reqStart+remainingBytes) is the
    /// unread part, bufferUsedSpace the filled length. Subclasses cut the data into blocks in GetNextData.
    /// </summary>
    public abstract class BufferedStreamReader
    {
        /// <summary>An integer in a header line (lengths).</summary>
        protected static readonly System.Text.RegularExpressions.Regex intRegEx = new System.Text.RegularExpressions.Regex(@"\d+");
        /// <summary>A date and time in a header line (timestamps), with optional fraction of a second.</summary>
        protected static readonly System.Text.RegularExpressions.Regex dateTimeRegEx =
            new System.Text.RegularExpressions.Regex(@"\d{1,4}[-./]\d{1,2}[-./]\d{1,4}[ T]\d{1,2}:\d{2}:\d{2}(\.\d+)?");

        private readonly Stream inputStream;
        private readonly Stopwatch readTimer = new Stopwatch();

        protected byte[] buffer;
        protected int bufferTotalLength;
        protected int bufferUsedSpace;
        protected int reqStart;
        protected int remainingBytes;
        /// <summary>Fewest unread bytes worth a header search.</summary>
        protected int headerSearchThreshold = 4;
        /// <summary>A read slower than this counts as expired (then the caller reads bigger blocks).</summary>
        protected int readTimeThresholdMs = 100;

        protected BufferedStreamReader(Stream inputStream)
        {
            this.inputStream = inputStream;
            buffer = new byte[102400];
            bufferTotalLength = buffer.Length;
        }

        public abstract RequestProcessors.DataChunk<byte> GetNextData();

        /// <summary>The next block (null at the end of the stream).</summary>
        public RequestProcessors.DataChunk<byte> ReadChunk() => GetNextData();

        /// <summary>Makes room for size more bytes; returns whether the previous read took longer than the threshold.</summary>
        protected bool TryReceiveStream(int size)
        {
            if (bufferTotalLength - bufferUsedSpace < size)
            {
                Array.Resize(ref buffer, bufferUsedSpace + size);
                bufferTotalLength = buffer.Length;
            }
            return readTimer.ElapsedMilliseconds > readTimeThresholdMs;
        }

        /// <summary>Reads up to size bytes after the used space; returns the count (0 at the end of the stream).</summary>
        protected int GetDataFromReceiving(int size)
        {
            readTimer.Restart();
            int count = inputStream.Read(buffer, bufferUsedSpace, Math.Min(size, bufferTotalLength - bufferUsedSpace));
            readTimer.Stop();
            bufferUsedSpace += count;
            remainingBytes = bufferUsedSpace - reqStart;
            return count;
        }
    }
}
