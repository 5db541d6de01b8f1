/*
 * Reads a stream in a loop, cuts it into packets that begin with a marker byte sequence, and hands
 * each payload with its stream type to packageHandler. Every read from the stream happens while
 * holding the caller-supplied autoFramesLocker, so reads are serialised with any other code that
 * locks the same object. headerParser describes the packet at readPosition; when its prefix equals
 * the marker, the reader waits until TotalLength bytes are buffered, delivers the payload and
 * advances. Otherwise it resynchronises by searching for the marker, reading further if needed,
 * and throws ParsingException when the buffer fills or the stream ends first.
 */
using System;
using System.IO;
using System.Threading;

using Basic.Exceptions;

namespace Mp4Boxes
{
    /// <summary>
    /// Парсер потоков данных
    /// </summary>
    [Obsolete("Устарело от 20.01.2014", false)]
    public class DelimitedPacketReader : MarkerParserV1
    {
        /// <summary>
        /// Lock object owned by the caller and held only for the duration of each stream read.
        /// </summary>
        private object autoFramesLocker;
        /// <summary>
        /// When true, the delivered payload starts PayloadOffset bytes into the packet; otherwise
        /// it starts at the packet's first byte.
        /// </summary>
        private bool _isArchiveClient;
        public DelimitedPacketReader(Stream stream, Func<ByteBuffer, PackageInfo> selectInfoLevelPackage, Action<ByteBuffer, byte> updateProtocolInfo, int MaxInfoLevelPackageSize, byte[] beginPackageTag, object AutoFramesLocker, bool isArchiveClient = false) : base(stream, selectInfoLevelPackage, updateProtocolInfo, MaxInfoLevelPackageSize, beginPackageTag)
        {
            this.autoFramesLocker = AutoFramesLocker;
            _isArchiveClient = isArchiveClient;
        }
        
        /// <summary>
        /// Метод, выполняющий чтение из потока
        /// </summary>
        /// <param name="token">Токен отмены</param>
        public override void ParseStream(CancellationToken token)
        {
            PackageInfo package = null;
            while (!token.IsCancellationRequested)
            {
                bool monitorAcquiredB = false;
                try
                {
                    // Monitor.Enter with the ref flag lets the finally block call Exit only when
                    // the lock was actually taken.
                    System.Threading.Monitor.Enter(autoFramesLocker, ref monitorAcquiredB);
                    ReadMore(102400);
                }
                finally
                {
                    if (monitorAcquiredB)
                        System.Threading.Monitor.Exit(autoFramesLocker);
                }

                // Fewer bytes than maxBorderLength cannot hold a packet header, so the loop reads
                // again.
                if (availableBytes < maxBorderLength)
                    continue;

                while (availableBytes >= maxBorderLength)
                {
                    // The header parser sees every unread byte from readPosition onward.
                    buffer.SetOffset(readPosition);
                    buffer.SetLength(availableBytes);
                    package = headerParser.Invoke(buffer);

                    // A packet is accepted only when its parsed prefix equals the marker byte for
                    // byte.
                    if (ByteSearch.ArrayEquals(package.Prefix, marker))
                    {
                        // Keeps reading until the whole packet is buffered, moving unread bytes to
                        // the front whenever less than 102400 bytes are free at the tail.
                        while (availableBytes < package.TotalLength)
                        {
                            if (bufferCapacity - writePosition < 102400)
                            {
                                Buffer.BlockCopy(
                                    rawBuffer, readPosition, rawBuffer,
                                    0,
                                    availableBytes);
                                readPosition = 0;
                                writePosition = availableBytes;
                            }
                        
                            monitorAcquiredB = false;
                            try
                            {
                                System.Threading.Monitor.Enter(autoFramesLocker, ref monitorAcquiredB);
                            
                                ReadMore(102400);
                            }
                            finally
                            {
                                if (monitorAcquiredB)
                                    System.Threading.Monitor.Exit(autoFramesLocker);
                            }
                        }

                        // For an archive client with PayloadOffset 16, a packet at readPosition
                        // 100 is delivered from offset 116; the length is PayloadLength either
                        // way.
                        var tempReaded = readPosition;
                        if (_isArchiveClient)
                        {
                            tempReaded += package.PayloadOffset;
                        }
                        buffer.SetOffset(tempReaded);
                        buffer.SetLength(package.PayloadLength);
                        // The handler runs synchronously on this thread and receives a window into
                        // rawBuffer, which later compaction overwrites, so it must copy any data
                        // it keeps.
                        packageHandler.Invoke(buffer, package.StreamType);
                        // Advances by the full packet length, including any bytes before the
                        // payload offset.
                        readPosition += package.TotalLength;
                        availableBytes = writePosition - readPosition;
                    }
                    else
                    {
                        // Resynchronises by jumping to the next marker among the unread bytes,
                        // dropping everything before it.
                        var markerPosition = ByteSearch.IndexOfPattern(rawBuffer, marker, readPosition, availableBytes);
                        if (markerPosition != -1)
                        {
                            readPosition = markerPosition;
                            availableBytes = writePosition - readPosition;
                        }
                        else
                        {
                            var found = false;
                            // The last marker.Length bytes are kept at the front so that a marker
                            // split across two reads can still be found.
                            Buffer.BlockCopy(rawBuffer, writePosition - marker.Length, rawBuffer, 0, marker.Length);
                            readPosition = 0;
                            writePosition = availableBytes = marker.Length;

                            // Reads straight from the stream until a marker appears or less than
                            // 102400 bytes of space remain.
                            while (!found && bufferCapacity - writePosition >= 102400)
                            {
                                int bytesRead;
                                monitorAcquiredB = false;
                                try
                                {
                                    System.Threading.Monitor.Enter(autoFramesLocker, ref monitorAcquiredB);
                                    bytesRead = stream.Read(rawBuffer, writePosition, 102400);
                                }
                                finally
                                {
                                    if (monitorAcquiredB)
                                        System.Threading.Monitor.Exit(autoFramesLocker);
                                }

                                // A read of zero or fewer bytes (end of stream) stops the search,
                                // which then ends in the exception below.
                                if (bytesRead <= 0)
                                    break;

                                writePosition += bytesRead;
                                availableBytes = writePosition - readPosition;
                                markerPosition = ByteSearch.IndexOfPattern(rawBuffer, marker, readPosition, availableBytes);
                                if (markerPosition != -1)
                                {
                                    readPosition = markerPosition;
                                    availableBytes = writePosition - readPosition;
                                    found = true;
                                }
                            }

                            if (!found)
                                throw new ParsingException("The next package is not found.");
                        }
                    }
                }

                // The leftover partial packet is moved to the front before space is ensured for
                // the next read.
                if (availableBytes != 0)
                    Buffer.BlockCopy(rawBuffer, readPosition, rawBuffer, 0, availableBytes);
                readPosition = 0;
                writePosition = availableBytes;
                EnsureCapacity(102400);
            }
        }
    }
}
