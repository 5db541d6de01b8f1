/*
 * Describes a stored item with ArchiveEntry and manages one archive data file on disk with
 * FileArchive, which keeps two identical serialized header side files next to it, named with the
 * ".hdr" and ".copy.hdr" suffixes. TryReadHeader gets a header from those side files when it can;
 * otherwise it parses the data file's own prefix and rewrites both side files from it. Read and
 * write FileStreams are opened lazily, with IsStopped and IsDirty marking the reader and the
 * writer as open. Each successful open refreshes an access tick, and each close clears its flag
 * and disposes its stream. IsEmpty loads Header from the side files, SetReadOnly saves Header back
 * to both, and Sync closes the streams and deletes the data file together with its side files.
 */
namespace ArchiveStorage
{
    using System;
    using System.IO;

    /// <summary>
    /// Mutable record of an item's identifiers, its offset, its size and its two timestamps; every
    /// field is a value type.
    /// </summary>
    public class ArchiveEntry
    {
        public Guid FileId;
        public Guid SessionId;
        public Guid ContainerId;
        public long Offset;
        public DateTime Timestamp;
        public Guid RevisionId;
        public long Size;
        public DateTime ModifiedAt;
        public Guid KeyId;

        /// <summary>
        /// All Guids are empty and the offset and size are zero; Timestamp gets the TimeHelper
        /// minimum and ModifiedAt gets the maximum, so the field values match those left by the
        /// parameterless constructor.
        /// </summary>
        public static ArchiveEntry CreateEmpty()
        {
            return new ArchiveEntry(Guid.Empty, Guid.Empty, Guid.Empty, 0, ArchiveCommon.TimeHelper.MinDateTime, Guid.Empty, 0, ArchiveCommon.TimeHelper.MaxDateTime, Guid.Empty);
        }

        public ArchiveEntry(Guid fileId, Guid sessionId, Guid containerId, long offset, DateTime timestamp, Guid revisionId, long size, DateTime modifiedAt, Guid keyId)
        {
            FileId = fileId;
            SessionId = sessionId;
            ContainerId = containerId;
            Offset = offset;
            Timestamp = timestamp;
            RevisionId = revisionId;
            Size = size;
            ModifiedAt = modifiedAt;
            KeyId = keyId;
        }

        /// <summary>
        /// Copies field by field; because Guid, long and DateTime are structs, the new entry shares
        /// no state with source, and a null source throws NullReferenceException.
        /// </summary>
        public ArchiveEntry(ArchiveEntry source)
        {
            FileId = source.FileId;
            SessionId = source.SessionId;
            ContainerId = source.ContainerId;
            Offset = source.Offset;
            Timestamp = source.Timestamp;
            RevisionId = source.RevisionId;
            Size = source.Size;
            ModifiedAt = source.ModifiedAt;
            KeyId = source.KeyId;
        }

        /// <summary>
        /// Guids stay empty and longs stay zero by default; only the two DateTime fields need
        /// explicit values to equal CreateEmpty.
        /// </summary>
        public ArchiveEntry()
        {
            Timestamp = ArchiveCommon.TimeHelper.MinDateTime;
            ModifiedAt = ArchiveCommon.TimeHelper.MaxDateTime;
        }

        /// <summary>
        /// Changes only size, modification time and revision; the identifiers, Offset, Timestamp
        /// and KeyId keep their values.
        /// </summary>
        public void UpdateState(long size, DateTime modifiedAt, Guid revisionId)
        {
            Size = size;
            ModifiedAt = modifiedAt;
            RevisionId = revisionId;
        }
    }

    /// <summary>
    /// Archive file whose data lives at directoryPath combined with FilePath, which is the location
    /// every existence check, open and delete in this class uses.
    /// </summary>
    public class FileArchive : ArchiveFileBase
    {
        private string directoryPath; //Путь к папке
        /// <summary>
        /// When true, OpenForWriting sets the file length to Size each time it opens the writer,
        /// growing or shrinking an existing file.
        /// </summary>
        private bool preallocate; //Преаллоцировать место для файла

        public string GetDirectoryPath()
        {
            return directoryPath;
        }

        public override long GetSize()
        {
            return base.GetSize();
        }

        public override void SetSize(long size)
        {
            base.SetSize(size);
        }

        /// <summary>
        /// id, filePath and size go to the base class; the directory is kept only here and combined
        /// with FilePath for all disk access.
        /// </summary>
        public FileArchive(Guid id, string filePath, string directory, long size, bool preallocateSpace)
            : base(id, filePath, size)
        {
            directoryPath = directory;
            preallocate = preallocateSpace;
        }

        /// <summary>
        /// Unlike the instance methods, path is used as given, with no directory prepended. The
        /// outputs are reset first, but on a false result length, fileId or header may still hold
        /// values set before the failure. Any exception, including the one FileInfo.Length raises
        /// for a missing data file, is logged and turns into false.
        /// </summary>
        public static bool TryReadHeader(string path, out Guid fileId, out long? length, out Gardalor.Archiving.ArchiveFileHeader header)
        {
            fileId = Guid.Empty;
            length = null;
            header = null;

            try
            {
                // The side-file path is taken when either side file exists, but the primary ".hdr"
                // is always read first.
                if (ArchiveCommon.FileHelper.FileExists(String.Format("{0}.{1}", path, "hdr")) || ArchiveCommon.FileHelper.FileExists(String.Format("{0}.{1}", path, "copy.hdr")))
                {
                    FileInfo fileInfo = new FileInfo(path);
                    length = fileInfo.Length;
                    byte[] headerBytes = ArchiveCommon.FileHelper.ReadAllBytes(String.Format("{0}.{1}", path, "hdr"));

                    // A null result from the primary read falls back to the copy, but only if the
                    // copy exists.
                    if (headerBytes == null && ArchiveCommon.FileHelper.FileExists(String.Format("{0}.{1}", path, "copy.hdr")))
                        headerBytes = ArchiveCommon.FileHelper.ReadAllBytes(String.Format("{0}.{1}", path, "copy.hdr"));

                    if (headerBytes != null)
                    {
                        try
                        {
                            using (MemoryStream headerStream = new MemoryStream(headerBytes))
                            {
                                header = ObjectCloner.Serializer.Deserialize<Gardalor.Archiving.ArchiveFileHeader>(headerStream);
                            }
                        }
                        catch (Exception)
                        {
                            // When deserializing fails, the first 100 bytes are dropped and
                            // parsing is retried; a header of 100 bytes or fewer leaves header
                            // null. An exception from the retry escapes to the outer catch, so the
                            // method returns false without trying the data file.
                            if (headerBytes.Length > 100)
                            {
                                byte[] trimmedBytes = new byte[headerBytes.Length - 100];
                                Array.Copy(headerBytes, 100, trimmedBytes, 0, trimmedBytes.Length);

                                using (MemoryStream trimmedStream = new MemoryStream(trimmedBytes))
                                {
                                    header = ObjectCloner.Serializer.Deserialize<Gardalor.Archiving.ArchiveFileHeader>(trimmedStream);
                                }
                            }
                        }

                        // A null header here falls through to parsing the data file itself.
                        if (header != null)
                        {
                            fileId = header.FileId;
                            return true;
                        }
                    }
                }

                // FileShare.ReadWrite lets this read succeed while a writer holds the file open.
                using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    length = fileStream.Length;
                    fileStream.Position = 0;
                    byte[] prefix = new byte[32];

                    // A short read counts as "not an archive": a 20-byte file returns false with
                    // length set to 20. The first 16 bytes must equal HeaderSignature, and bytes
                    // 16 to 31 hold the file id.
                    if (fileStream.Read(prefix, 0, 32) != 32 || !Gardalor.Util.EqualityHelper.AreBytesEquals(prefix, 0, 16, HeaderSignature, 0, 16))
                        return false;
                     
                    byte[] idBytes = new byte[16];
                    Buffer.BlockCopy(prefix, 16, idBytes, 0, 16);
                    fileId = new Guid(idBytes);
                    // The serialized header starts at byte 100; bytes 32 to 99 are not read here.
                    fileStream.Position = 100;
                    header = ObjectCloner.Serializer.Deserialize<Gardalor.Archiving.ArchiveFileHeader>(fileStream);
                    // Both side files get the same bytes so that the next call takes the side-file
                    // path; the results of WriteAllBytes are not checked.
                    MemoryStream serialized = new MemoryStream();
                    ObjectCloner.Serializer.Serialize(serialized, header);
                    ArchiveCommon.FileHelper.WriteAllBytes(String.Format("{0}.{1}", path, "hdr"), serialized.ToArray());
                    ArchiveCommon.FileHelper.WriteAllBytes(String.Format("{0}.{1}", path, "copy.hdr"), serialized.ToArray());
                    return true;
                }
            }
            catch (Exception ex)
            {
                ArchiveCommon.LogManager.LogException(ex, "");
            }

            return false;
        }

        /// <summary>
        /// Only checks that the data file exists in the directory; nothing is opened.
        /// </summary>
        public override bool CanWrite()
        {
            return File.Exists(Path.Combine(GetDirectoryPath(), FilePath));
        }

#region Открытие-закрытие файла на чтение

        private static int ReadBufferSize = 512;  //Блок обмена для чтения(в байтах)
        private static FileOptions ReadFileOptions = FileOptions.SequentialScan; //Подказки для ОС насчёт файла

        /// <summary>
        /// IsStopped serves as the "reader open" flag: when it is already set, only
        /// LastReaderAccessTick is refreshed. A missing file is logged and returns false without
        /// setting the flag.
        /// </summary>
        protected override bool OpenForReading()
        {
            try
            {
                if (!IsStopped) //Файл ещё не открыт?
                {
                    if (File.Exists(Path.Combine(GetDirectoryPath(), FilePath)))
                    {
                        ReadStream = new FileStream(Path.Combine(GetDirectoryPath(), FilePath), FileMode.Open, FileAccess.Read, FileShare.ReadWrite, ReadBufferSize, ReadFileOptions);
                        
                        if (ReadStream == null) //Невозможно открыть файл?
                        {
                            ArchiveCommon.LogManager.LogError("Error when opening an archive file for reading.");
                            return false;
                        }
                    }
                    else
                    {
                        ArchiveCommon.LogManager.LogError("Error when Opening An Archive File for Reading.(Archival file does not exist.)");
                        return false;
                    }

                    // The flag is set only after the stream exists, so a failed open lets the next
                    // call try again.
                    IsStopped = true;
                }

                LastReaderAccessTick = Environment.TickCount;
                return true;
            }
            catch (IOException ioException)
            {
                // After an IOException the reader is closed, so the next call reopens from
                // scratch; other exceptions are only logged and leave the flag unchanged.
                ArchiveCommon.LogManager.LogException(ioException, "I / O error when opening an archive file for reading." + "The file will be closed.");
                CloseReader();
                return false;
            }
            catch (Exception ex)
            {
                ArchiveCommon.LogManager.LogException(ex, "Error when opening an archive file for reading.");
            }

            return false;
        }

        /// <summary>
        /// The flag is cleared before Dispose, so a Dispose that throws still leaves the reader
        /// marked closed, and the method returns false after logging.
        /// </summary>
        protected override bool CloseReader()
        {
            //Закрыть файл на чтение
            try
            {
                // When the reader is not open, the method returns true without touching
                // ReadStream.
                if (IsStopped) //Файл ещё открыт?
                {
                    IsStopped = false;

                    if (ReadStream != null)
                    {
                        ReadStream.Dispose();
                        ReadStream = null;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ArchiveCommon.LogManager.LogException(ex, "Error when closing an archive file for reading.");
            }

            return false;
        }

        /// <summary>
        /// Under WriteLock, this opens or reuses the writer, cuts the file off at the current write
        /// position, and records that end in Header.FilePosition. Example: a preallocated
        /// 1,000,000-byte file with its write position at 4096 ends up 4096 bytes long, with its
        /// position and Header.FilePosition both at 4096.
        /// </summary>
        public override bool CanRead()
        {
            lock (WriteLock)
            {
                try
                {
                    if (OpenForWriting())
                    {
                        if (WriteStream.Position >= 0) //Текущая позиция записи есть? Текущая позиция записи в порядке?
                            WriteStream.SetLength(WriteStream.Position); //Установить конец на текущей позиции записи (если писать больше нельзя - место кончилось)

                        if (WriteStream != null)
                        {
                            // After SetLength, Length equals Position, so this keeps the position
                            // and copies it into the header.
                            WriteStream.Position = WriteStream.Length;
                            Header.FilePosition = WriteStream.Position;
                        }

                        return true;
                    }
                }
                catch (Exception ex)
                {
                    ArchiveCommon.LogManager.LogException(ex, "");
                }

                return false;
            }
        }
#endregion

#region Открытие-закрытие файла на запись
        private static int WriteBufferSize = 524288; //Блок обмена для записи(в байтах)(512к)
        private static FileOptions WriteFileOptions = FileOptions.SequentialScan;  //Подказки для ОС насчёт файла

        /// <summary>
        /// IsDirty serves as the "writer open" flag; while it is set, calls only refresh
        /// LastWriterAccessTick. The header must already be loaded, for example by IsEmpty, because
        /// writing resumes at Header.FilePosition.
        /// </summary>
        protected override bool OpenForWriting()
        {
            try
            {
                if (!IsDirty) //Файл ещё не открыт?
                {
                    // A missing directory is created first; any failure there is logged and
                    // returns false before a stream is opened.
                    if (!Directory.Exists(GetDirectoryPath()))
                    {
                        try
                        {
                            if (Directory.CreateDirectory(GetDirectoryPath()) == null)
                            {
                                ArchiveCommon.LogManager.LogError("Error when opening an archive file for recording: Failed to create a directory " + GetDirectoryPath());
                                return false;
                            }
                        }
                        catch (Exception)
                        {
                            ArchiveCommon.LogManager.LogError("Error when opening an archive file for recording: Failed to create a directory " + GetDirectoryPath());
                            return false;
                        }
                    }

                    // OpenOrCreate keeps existing data, and FileShare.ReadWrite lets readers from
                    // OpenForReading use the file alongside this writer.
                    WriteStream = new FileStream(Path.Combine(GetDirectoryPath(), FilePath), FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite, WriteBufferSize, WriteFileOptions);

                    if (WriteStream == null) //Невозможно открыть файл?
                    {
                        ArchiveCommon.LogManager.LogError("Error when opening an archive file for recording.");
                        return false;
                    }

                    if (preallocate && WriteStream.Length != Size)
                        WriteStream.SetLength(Size);

                    // Writing resumes where the header says the data ends, not at the start or the
                    // end of the file.
                    if (WriteStream.Position != Header.FilePosition) //Надо перейти к другой позиции?
                        WriteStream.Position = Header.FilePosition;

                    // The flag is set last, so an exception before this point leaves the writer
                    // marked closed and the next call retries.
                    IsDirty = true;
                }

                LastWriterAccessTick = Environment.TickCount;
                return true;
            }
            catch (IOException ioException)
            {
                // After an IOException the writer is closed; other exceptions are logged without
                // closing it.
                ArchiveCommon.LogManager.LogException(ioException, "I / O error when opening an archive file for recording." + "The file will be closed.");
                CloseWriter();
                return false;
            }
            catch (Exception ex)
            {
                ArchiveCommon.LogManager.LogException(ex, "Error when opening an archive file for recording.");
            }

            return false;
        }

        protected override bool CloseWriter()
        {
            //Закрыть файл на запись
            try
            {
                // Same pattern as CloseReader: the flag is cleared first, then the stream is
                // disposed, which flushes buffered writes to disk.
                if (IsDirty)  //Файл ещё открыт?
                {
                    IsDirty = false;

                    if (WriteStream != null)
                    {
                        WriteStream.Dispose();
                        WriteStream = null;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ArchiveCommon.LogManager.LogException(ex, "Error closing an archive file for recording.");
            }

            return false;
        }
#endregion

        /// <summary>
        /// The streams are closed first, because an open handle could block the deletes that
        /// follow.
        /// </summary>
        public override void Sync()
        {
            //Освобождает ресурсы занятые архивным файлом(уничтожает файлы)
            CloseStreams();

            // The two side headers and the data file share one try block, so the first failure
            // skips the remaining deletes in it and is logged.
            try
            {
                if (File.Exists(Path.Combine(directoryPath, String.Format("{0}.{1}", FilePath, "hdr"))))
                    File.Delete(Path.Combine(directoryPath, String.Format("{0}.{1}", FilePath, "hdr")));

                if (File.Exists(Path.Combine(directoryPath, String.Format("{0}.{1}", FilePath, "copy.hdr"))))
                    File.Delete(Path.Combine(directoryPath, String.Format("{0}.{1}", FilePath, "copy.hdr")));

                if (File.Exists(Path.Combine(directoryPath, FilePath)))
                    File.Delete(Path.Combine(directoryPath, FilePath));
            }
            catch (Exception ex)
            {
                ArchiveCommon.LogManager.LogException(ex, "Error deleting an archive file.");
            }

            // The ".db3" files and their journal are deleted in a separate block whose errors are
            // ignored; it runs even if the block above failed.
            try
            {
                if (File.Exists(Path.Combine(directoryPath, String.Format("{0}.{1}", FilePath, "db3"))))
                    File.Delete(Path.Combine(directoryPath, String.Format("{0}.{1}", FilePath, "db3")));

                if (File.Exists(Path.Combine(directoryPath, String.Format("{0}.{1}", FilePath, "db3 - journal"))))
                    File.Delete(Path.Combine(directoryPath, String.Format("{0}.{1}", FilePath, "db3 - journal")));
            }
            catch (Exception)
            {
            }
        }


#region Запись-чтение заголовка архивного файла
        /// <summary>
        /// Under WriteLock, this loads Header from the primary side file, or from the copy when the
        /// primary read gives null. It returns true only when deserialization produced a header.
        /// Errors from reading the copy are logged in place, and the method then returns false.
        /// This path does not retry with the first 100 bytes dropped, as TryReadHeader does.
        /// </summary>
        public override bool IsEmpty()
        {
            lock (WriteLock)
            {
                try
                {
                    byte[] headerBytes = ArchiveCommon.FileHelper.ReadAllBytes(Path.Combine(GetDirectoryPath(), String.Format("{0}.{1}", FilePath, "hdr")));

                    if (headerBytes == null)
                    {
                        try
                        {
                            headerBytes = ArchiveCommon.FileHelper.ReadAllBytes(Path.Combine(GetDirectoryPath(), String.Format("{0}.{1}", FilePath, "copy.hdr")));
                        }
                        catch (IOException copyIoException)
                        {
                            ArchiveCommon.LogManager.LogException(copyIoException, "I / O error when reading an archive file header." + "The file will be closed.");
                        }
                        catch (Exception copyException)
                        {
                            ArchiveCommon.LogManager.LogException(copyException, "Error reading the title of the archive file.");
                        }
                    }

                    if (headerBytes != null)
                    {
                        MemoryStream headerStream = new MemoryStream(headerBytes);
                        // A throwing deserialization leaves the previous Header in place; a null
                        // result replaces it with null.
                        Header = ObjectCloner.Serializer.Deserialize<Gardalor.Archiving.ArchiveFileHeader>(headerStream);

                        if (Header == null)
                            return false;

                        return true;
                    }
                }
                catch (IOException ioException)
                {
                    ArchiveCommon.LogManager.LogException(ioException, "I / O error when reading an archive file header." + "The file will be closed.");
                }
                catch (Exception ex)
                {
                    ArchiveCommon.LogManager.LogException(ex, "Error reading the title of the archive file.");
                }

                return false;
            }
        }

        /// <summary>
        /// Under WriteLock, IsVerified and Header.Changed are cleared, Header is serialized once,
        /// and the same bytes are written to the primary side file and then the copy. A failed
        /// primary write returns false without touching the copy.
        /// </summary>
        public override bool SetReadOnly(bool readOnly)
        {
            lock (WriteLock)
            {
                try
                {
                    IsVerified = false;
                    Header.Changed = false;
                    MemoryStream headerStream = new MemoryStream();
                    ObjectCloner.Serializer.Serialize(headerStream, Header);

                    if (!ArchiveCommon.FileHelper.WriteAllBytes(Path.Combine(GetDirectoryPath(), String.Format("{0}.{1}", FilePath, "hdr")), headerStream.ToArray()))
                        return false;

                    if (!ArchiveCommon.FileHelper.WriteAllBytes(Path.Combine(GetDirectoryPath(), String.Format("{0}.{1}", FilePath, "copy.hdr")), headerStream.ToArray()))
                        return false;

                    return true;
                }
                catch (IOException ioException)
                {
                    ArchiveCommon.LogManager.LogException(ioException, "I / O error when writing a file header." + "The file will be closed.");
                }
                catch (Exception ex)
                {
                    ArchiveCommon.LogManager.LogException(ex, "Error recording an archive file header.");
                    // Only a non-IO exception marks the header as changed again; an IOException
                    // and a false result from a write both leave Changed false.
                    Header.Changed = true;
                }

                return false;
            }
        }
#endregion
    }
}
