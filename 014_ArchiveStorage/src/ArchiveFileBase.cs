/*
 * Manages one archive file through separate read and write streams, each guarded by its own lock
 * object. Subclasses supply how the streams are opened, closed and synced. The base positions the
 * streams, reads items and header records at given offsets, appends items at Header.FilePosition,
 * and writes or checks a fixed prefix at offset 0. Each read or write first calls OpenForReading
 * or OpenForWriting, so a closed stream is reopened on demand. An IOException closes the affected
 * stream, while other exceptions are logged and the call returns null or false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using ArchiveCommon;

namespace ArchiveStorage
{
    public abstract class ArchiveFileBase
    {
        #region Constsnts & Statlics

        protected static Guid SignatureGuid = new Guid("DA653E75-AF7E-46db-AE71-40F988FE58A6");

        /// <summary>
        /// The GUID's 16 bytes in Guid.ToByteArray order. WritePrefix writes them at offset 0, and
        /// VerifyHeader compares the file's first 16 bytes against them.
        /// </summary>
        public static byte[] HeaderSignature = Guid.Parse("DA653E75-AF7E-46db-AE71-40F988FE58A6").ToByteArray();

        #endregion

        #region Properties

        /// <summary>
        /// Header.FilePosition is the write cursor. WriteItem appends there and advances it,
        /// HasBytesAvailable measures from it, and WriteRaw and WritePrefix return the write stream
        /// to it.
        /// </summary>
        public Gardalor.Archiving.ArchiveFileHeader Header;
        /// <summary>
        /// Environment.TickCount values in milliseconds that CloseReaderIfIdle and
        /// CloseWriterIfIdle compare against their idle thresholds.
        /// </summary>
        protected volatile int LastReaderAccessTick;
        protected volatile int LastWriterAccessTick;
        protected Guid FileId;
        public volatile bool IsOpen;

        /// <summary> 
        /// Absolute file path........
        /// </summary>
        protected string FilePath;

        protected System.IO.Stream ReadStream;
        protected System.IO.Stream WriteStream;
        protected long Size;
        protected volatile bool IsStopped;
        protected bool IsDirty;
        
        /// <summary>
        /// Caches a successful VerifyHeader so later checks skip the disk read. WritePrefix clears
        /// it.
        /// </summary>
        [NonSerialized]
        public volatile bool IsVerified;
        
        public Guid GetFileId()
        {
            return this.FileId;
        }

        public virtual long GetSize()
        {
            return this.Size;
        }

        public virtual void SetSize(long size)
        {
            this.Size = size;
        }

        #region Utils

        /// <summary>
        /// Each read method calls this under ReadLock and expects ReadStream to be usable when it
        /// returns true.
        /// </summary>
        protected abstract bool OpenForReading();

        protected abstract bool CloseReader();

        protected abstract bool OpenForWriting();

        protected abstract bool CloseWriter();
        
        public abstract bool CanWrite();

        public abstract bool CanRead();

        public abstract bool SetReadOnly(bool readOnly);

        public abstract bool IsEmpty();

        public abstract void Sync();

        #region ID

        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens or braces.
        /// </summary>
        public static string FormatId(Guid id)
        {
            return id.ToString("N");
        }

        public static Guid ParseId(string text)
        {
            return new Guid(text);
        }

        #endregion

        #endregion

        /// <summary>
        /// Reads lock only ReadLock and writes only WriteLock, so one read and one write can run at
        /// the same time on their own streams.
        /// </summary>
        protected object ReadLock = new object();
        protected List<Guid> LinkedIds = new List<Guid>(4);
        protected object WriteLock = new object();

        /// <summary>
        /// The test is strict. With Size 1000 and FilePosition 900, count 99 gives true but count
        /// 100 gives false.
        /// </summary>
        public bool HasBytesAvailable(int count)
        {
            if (this.Size - Header.FilePosition > (long)count)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Ctor

        /// <summary>
        /// No stream is opened here. Header is not assigned either, so it must be set before any
        /// method that reads Header.FilePosition.
        /// </summary>
        public ArchiveFileBase(Guid id, string filePath, long size)
        {
            this.FileId = id;
            this.FilePath = filePath;
            this.Size = size;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the item only when ReadFrom reports more than zero bytes, and null otherwise.
        /// After an IOException the reader is closed, so the next call reopens it through
        /// OpenForReading.
        /// </summary>
        public ArchiveItem ReadItemAt(FrameDecodingService decoder, long position)
        {
            lock (ReadLock)
            {
                ArchiveItem item = new ArchiveItem(decoder);
                try
                {
                    if (!OpenForReading())
                    {
                        LogManager.LogErrorMessage("Error when opening an archive file for reading.");
                        return null;
                    }
                    // The seek happens only when the position differs, so consecutive reads at the
                    // stream's current offset need no repositioning.
                    if (ReadStream.Position != position)
                    {
                        ReadStream.Position = position;
                    }
                    if (item.ReadFrom(ReadStream) > 0)
                    {
                        return item;
                    }
                    return null;
                }
                catch (IOException ex)
                {
                    LogManager.LogException(ex, "I / O error when reading archive data from the file.The file will be closed.");
                    CloseReader();
                    return null;
                }
                catch (Exception ex2)
                {
                    LogManager.LogException(ex2, "Error reading archive data from an archive file.");
                    return null;
                }
            }
        }

        /// <summary>
        /// Makes a single Read of ArchiveHeaderRecord.HeaderSize bytes. A short read returns null
        /// without logging. A buffer that IsBytesEmpty accepts, or one that TryReadFrom rejects, is
        /// logged as damaged and also yields null.
        /// </summary>
        public ArchiveHeaderRecord ReadHeaderAt(long position)
        {
            lock (ReadLock)
            {
                try
                {
                    if (!OpenForReading())
                    {
                        LogManager.LogErrorMessage("Error when opening an archive file for reading.");
                        return null;
                    }
                    byte[] array = new byte[ArchiveHeaderRecord.HeaderSize];
                    if (ReadStream.Position != position)
                    {
                        ReadStream.Position = position;
                    }
                    if (ReadStream.Read(array, 0, array.Length) == array.Length)
                    {
                        ArchiveHeaderRecord headerRecord = new ArchiveHeaderRecord();
                        if (Gardalor.Util.EqualityHelper.IsBytesEmpty(array) || !headerRecord.TryReadFrom(array, 0))
                        {
                            LogManager.LogErrorMessage("Could not read a damaged headline from the disk.");
                            return null;
                        }
                        return headerRecord;
                    }
                    return null;
                }
                catch (IOException ex)
                {
                    LogManager.LogException(ex, "I / O error when reading an archive header from the file.The file will be closed.");
                    CloseReader();
                    return null;
                }
                catch (Exception ex2)
                {
                    LogManager.LogException(ex2, "");
                    return null;
                }
            }
        }

        /// <summary>
        /// Appends the item at Header.FilePosition and returns where it starts. It returns null
        /// when opening fails or WriteTo reports zero bytes.
        /// </summary>
        public Gardalor.Archiving.ArchivePos WriteItem(ArchiveItem item)
        {
            lock (WriteLock)
            {
                int num = 0;
                // Built before writing, so the result points at the item's first byte. With
                // FilePosition 4096 and a 200-byte item, it returns (FileId, 4096) and
                // FilePosition becomes 4296.
                Gardalor.Archiving.ArchivePos result = new Gardalor.Archiving.ArchivePos(this.FileId, this.Header.FilePosition);
                long value = Header.FilePosition;
                try
                {
                    if (!OpenForWriting())
                    {
                        return null;
                    }
                    if (WriteStream.Position != Header.FilePosition)
                    {
                        WriteStream.Position = Header.FilePosition;
                    }
                    num = item.WriteTo(WriteStream);
                }
                catch (IOException ex)
                {
                    LogManager.LogException(ex, "I / O error when recording an archive header from the file.The file will be closed.");
                    CloseWriter();
                    return null;
                }
                catch (Exception ex2)
                {
                    LogManager.LogException(ex2, "Error when writing archive data into an archive file.");
                    num = 0;
                    // Rewinds to the start offset so the finally block leaves FilePosition
                    // unchanged. The next item then overwrites any partial bytes.
                    WriteStream.Position = value;
                }
                finally
                {
                    if (this.WriteStream != null)
                    {
                        // Runs on success and failure alike, so FilePosition always follows
                        // wherever the stream ended up.
                        this.Header.FilePosition = this.WriteStream.Position;
                    }
                }
                if (num > 0)
                {
                    return result;
                }
                return null;
            }
        }

        /// <summary>
        /// Writes at any offset without updating Header.FilePosition. The stream is left after the
        /// data, so the next WriteItem sees a mismatch and seeks back to FilePosition.
        /// </summary>
        public bool WriteRaw(long position, byte[] data)
        {
            lock (WriteLock)
            {
                try
                {
                    if (!OpenForWriting())
                    {
                        return false;
                    }
                    WriteStream.Position = position;
                    WriteStream.Write(data, 0, data.Length);
                    return true;
                }
                catch (IOException ex)
                {
                    LogManager.LogException(ex, "I / O error when recording raw archive data from the file.The file will be closed.");
                    CloseWriter();
                    return false;
                }
                catch (Exception ex2)
                {
                    LogManager.LogException(ex2, "Error when writing raw data into an archive file.");
                    WriteStream.Position = this.Header.FilePosition;
                    return false;
                }
            }
        }

        /// <summary>
        /// Writes a 41-byte prefix at offset 0: 16 signature bytes, 16 FileId bytes, a single byte
        /// 1, and 8 bytes of the current UTC time from DateTime.ToBinary. IsVerified is cleared
        /// first so an earlier check does not vouch for the rewritten prefix.
        /// </summary>
        public bool WritePrefix()
        {
            lock (WriteLock)
            {
                try
                {
                    IsVerified= false;
                    if (!OpenForWriting())
                    {
                        return false;
                    }
                    WriteStream.Position = 0L;
                    WriteStream.Write(ArchiveFileBase.HeaderSignature, 0, ArchiveFileBase.HeaderSignature.Length);
                    WriteStream.Write(FileId.ToByteArray(), 0, FileId.ToByteArray().Length);
                    byte[] buffer = new byte[]
                    {
                        1
                    };
                    WriteStream.Write(buffer, 0, buffer.Length);
                    DateTime uniNow = DateTime.UtcNow;

                    // BitConverter uses the machine's byte order. ToBinary keeps the UTC kind, so
                    // DateTime.FromBinary restores it.
                    byte[] array= BitConverter.GetBytes(uniNow.ToBinary());
                    WriteStream.Write(array, 0, array.Length);
                    return true;
                }
                catch (IOException ex)
                {
                    LogManager.LogException(ex, "I / O error when recording a prefix of an archive file.The file will be closed.");
                    CloseWriter();
                    return false;
                }
                catch (Exception ex2)
                {
                    LogManager.LogException(ex2, "Error recording the beginning of the title archive file.");
                    return false;
                }
                finally
                {
                    // Puts the write stream back at the append cursor so the next WriteItem
                    // continues after existing data, not after the prefix.
                    if (this.WriteStream != null && this.WriteStream.CanSeek)
                    {
                        WriteStream.Position = this.Header.FilePosition;
                    }
                }
            }
        }

        /// <summary>
        /// Compares only the first 16 bytes with HeaderSignature. The file id, the one-byte value
        /// and the timestamp in the prefix are not checked. A cached success returns true without
        /// touching the stream.
        /// </summary>
        public bool VerifyHeader()
        {
            lock (ReadLock)
            {
                try
                {
                    if (IsVerified)
                    {
                        return true;
                    }
                    if (!OpenForReading())
                    {
                        LogManager.LogErrorMessage("Error when opening an archive file for reading.");
                        return false;
                    }
                    ReadStream.Position = 0L;
                    byte[] array = new byte[16];
                    if (ReadStream.Read(array, 0, 16) != 16 || !Gardalor.Util.EqualityHelper.AreBytesEquals(array, ArchiveFileBase.HeaderSignature))
                    {
                        return false;
                    }
                }
                catch (IOException ex)
                {
                    LogManager.LogException(ex, "I / O error when checking the correctness of the file header.The file will be closed.");
                    CloseReader();
                    return false;
                }
                catch (Exception ex2)
                {
                    LogManager.LogException(ex2, "Error checking for the correctness of the title archive file.");
                    return false;
                }
                // Reached only when the read and the comparison both succeed, so failures are
                // never cached.
                IsVerified = true;
                return true;
            }
        }
        #endregion Methods

        #region Close
        /// <summary>
        /// Forces both streams closed, writer first. CloseWriterIfIdle does not catch its own
        /// exceptions, so if closing the writer throws, the error is logged here and the reader is
        /// not closed in this call.
        /// </summary>
        protected void CloseStreams()
        {
            try
            {
                CloseWriterIfIdle(true);
                CloseReaderIfIdle(true);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "Error closing an archive file.");
            }
        }

        public void CloseWriterIfIdle(bool force)
        {
            lock (WriteLock)
            {
                // The threshold is 120000 ms. With default unchecked arithmetic the int
                // subtraction stays correct after TickCount wraps. For example, a last access at
                // 1000 and a TickCount of 61000 gives 60000, which is below the threshold, so the
                // method returns.
                if (!force && Environment.TickCount - LastWriterAccessTick < 120000)
                {
                    return;
                }
                // Without force, the writer closes only if TimeHelper.HasElapsed also agrees that
                // 120000 ms have passed.
                if (force || TimeHelper.HasElapsed(LastWriterAccessTick, 120000.0))
                {
                    CloseWriter();
                }
            }
        }

        public void CloseReaderIfIdle(bool force)
        {
            lock (ReadLock)
            {
                try
                {
                    // Same scheme as the writer with a 60000 ms threshold. Unlike
                    // CloseWriterIfIdle, exceptions here are caught and logged.
                    if (!force && Environment.TickCount - LastReaderAccessTick < 60000)
                    {
                        return;
                    }
                    if (force || TimeHelper.HasElapsed(LastReaderAccessTick, 60000.0))
                    {
                        CloseReader();
                    }
                    return;
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex, "");
                    return;
                }

            }
        }

        #endregion Close

    }
}
