/*
 * Holds the inputs to archive file creation and the identity of an archive file, and rebuilds a
 * file's in-memory record by scanning its bytes. FileContext and WriteContext cannot change after
 * construction, since their setters are private and only the constructors call them. IndexRecovery
 * reads the file header, then walks the chained archive headers that follow, recording each into a
 * FileLinkBuilder. The walk stops when the data ends or a header fails its checks, and a reading
 * record is allocated from what was collected.
 */
using System;

namespace ArchiveStorage
{
    /// <summary>
    /// Bundles archive state, an optional existing file result, index options and a read-only flag;
    /// ArchiveFileFactory uses fresh ids when the file result is null.
    /// </summary>
    internal class FileContext
    {
#pragma warning disable CA1051 // Do not declare visible instance fields
        private TimedLink archiveState;
#pragma warning restore CA1051 // Do not declare visible instance fields

        public TimedLink GetArchiveState()
        {
            return archiveState;
        }

        private void SetArchiveState(TimedLink value)
        {
            archiveState = value;
        }

#pragma warning disable CA1051 // Do not declare visible instance fields
        private ArchivePointer fileResult;
#pragma warning restore CA1051 // Do not declare visible instance fields

        public ArchivePointer GetFileResult()
        {
            return fileResult;
        }

        private void SetFileResult(ArchivePointer value)
        {
            fileResult = value;
        }

#pragma warning disable CA1051 // Do not declare visible instance fields
        private Point2D indexOptions;
#pragma warning restore CA1051 // Do not declare visible instance fields

        public Point2D GetIndexOptions()
        {
            return indexOptions;
        }

        private void SetIndexOptions(Point2D value)
        {
            indexOptions = value;
        }

#pragma warning disable CA1051 // Do not declare visible instance fields
        private bool readOnly;
#pragma warning restore CA1051 // Do not declare visible instance fields

        public bool IsReadOnly()
        {
            return readOnly;
        }

        private void SetReadOnly(bool value)
        {
            readOnly = value;
        }

        public FileContext(TimedLink archiveState, ArchivePointer fileResult, Point2D indexOptions, bool readOnly)
        {
            SetArchiveState(archiveState);
            SetFileResult(fileResult);
            SetIndexOptions(indexOptions);
            SetReadOnly(readOnly);
        }
    }

    /// <summary>
    /// Adds to a FileContext the length that goes into the new file's header.
    /// </summary>
    internal class WriteContext
    {
        private FileContext context;

        public FileContext GetContext()
        {
            return context;
        }

        private void SetContext(FileContext value)
        {
            context = value;
        }

        private long fileLength;

        public long GetFileLength()
        {
            return fileLength;
        }

        private void SetFileLength(long value)
        {
            fileLength = value;
        }

        public WriteContext(FileContext context, long fileLength)
        {
            SetContext(context);
            SetFileLength(fileLength);
        }
    }

    /// <summary>
    /// Plain mutable holder with public fields and no checks.
    /// </summary>
    internal class FileHolder
    {
        public IFrameEnumerator Header;

        public ArchivePointer Result;
    }

    /// <summary>
    /// Locates one archive file by key, drive id, folder id and file id.
    /// </summary>
    internal struct FileLocation : IItemLocation, IEquatable<FileLocation>
    {
#pragma warning disable CA1051 // Do not declare visible instance fields
        private readonly ArchiveKey description;
#pragma warning restore CA1051 // Do not declare visible instance fields

        public ArchiveKey Description
        {
            get
            {
                return description;
            }
        }

#pragma warning disable CA1051 // Do not declare visible instance fields
        private readonly Guid driveId;
#pragma warning restore CA1051 // Do not declare visible instance fields

        public Guid DriveId
        {
            get
            {
                return driveId;
            }
        }

#pragma warning disable CA1051 // Do not declare visible instance fields
        private readonly Guid folderId;
#pragma warning restore CA1051 // Do not declare visible instance fields

        public Guid FolderId
        {
            get
            {
                return folderId;
            }
        }

#pragma warning disable CA1051 // Do not declare visible instance fields
        private readonly Guid fileId;
#pragma warning restore CA1051 // Do not declare visible instance fields

        public Guid FileId
        {
            get
            {
                return fileId;
            }
        }

        public FileLocation(ArchiveKey description, Guid driveId, Guid folderId, Guid fileId)
        {
            this.description = description;
            this.driveId = driveId;
            this.fileId = fileId;
            this.folderId = folderId;
        }

        public static int ComputeSize()
        {
            return ArchiveCommon.HeaderCodec.GetHeaderSize()
                + ArchiveKey.GetSerializedSize()
                + 8 + 48;
        }

        /// <summary>
        /// Compares all four parts, unlike Equals.
        /// </summary>
        public bool IsSameLocation(object obj)
        {
            if (!(obj is FileLocation))
            {
                return false;
            }
            var other = (FileLocation) obj;
            if (!Description.Matches(other.Description))
            {
                return false;
            }
            if (!DriveId.Equals(other.DriveId))
            {
                return false;
            }
            if (!FolderId.Equals(other.FolderId))
            {
                return false;
            }
            return FileId.Equals(other.FileId);
        }

        /// <summary>
        /// Equality and the hash code use only FileId, so two locations with the same file id but
        /// different drives or folders are equal as dictionary keys.
        /// </summary>
        public bool Equals(FileLocation other)
        {
            return FileId.Equals(other.FileId);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is FileLocation))
            {
                return false;
            }
            return Equals((FileLocation) obj);
        }

        public override int GetHashCode()
        {
            return FileId.GetHashCode();
        }
    }

    internal static class IndexRecovery
    {
        /// <summary>
        /// On failure the handle is zero and the directory null, and length may already hold the
        /// stream capacity. On success length is the stream capacity or, when a bad header was met,
        /// the start of that header.
        /// </summary>
        public static bool TryRecoverFile(FileLocation location, IArchiveStream stream, out nint handle, out ArchiveDirectory directory, out long length)
        {
            length = 0;
            handle = IntPtr.Zero;
            directory = null;
            try
            {
                // The header size is computed from a default instance before any bytes are read.
                var header = default(HeaderInfo);
                var buffer = stream.ReadBytes(header.ComputeSize());
                length = stream.Capacity();
                try
                {
                    BinarySerializer.ReadFileHeader(buffer, 0, out header);
                }
                catch (Exception)
                {
                    return false;
                }
                var builder = new FileLinkBuilder(header);
                var position = header.ComputeSize();
                // Each pass checks one archive header at position and then jumps past it and its
                // data.
                while (true)
                {
                    var archiveHeader = new ArchiveHeader(position);
                    // Too few bytes left for another header ends the scan normally, leaving length
                    // at the stream capacity.
                    if (position + ArchiveHeader.GetByteCount() > length)
                    {
                        break;
                    }
                    var valid = true;
                    try
                    {
                        buffer = stream.ReadBytes(ArchiveHeader.GetByteCount());
                        archiveHeader.ReadFrom(buffer, 0);
                    }
                    catch (Exception)
                    {
                        valid = false;
                    }
                    // A header counts only if it read without error, reports the expected position
                    // and header length, has a next position equal to position plus GetFlags plus
                    // header length, and does not point past the end. Example: at 100 with a
                    // 32-byte header and GetFlags 500, the next position must be 632 and at most
                    // length.
                    valid &= archiveHeader.Position == position
                        && archiveHeader.GetHeaderTotalLength() == ArchiveHeader.GetByteCount()
                        && archiveHeader.GetNextFilePosition() == position + archiveHeader.GetFlags() + archiveHeader.GetHeaderTotalLength()
                        && archiveHeader.GetNextFilePosition() <= length;
                    if (!valid)
                    {
                        // Cuts the usable length back to the start of the first bad header, so the
                        // bytes from there on are excluded.
                        length = position;
                        break;
                    }
                    var hasEntries = archiveHeader.GetEntryCount() > 0;
                    // Records whether the segment has entries, its timestamp and where it starts.
                    builder.Record(hasEntries, archiveHeader.GetTimestamp(), position);
                    position += archiveHeader.GetHeaderTotalLength() + archiveHeader.GetFlags();
                    // The stream is moved explicitly because the data between headers is skipped,
                    // not read.
                    stream.SetPosition(position);
                }
                directory = new ArchiveDirectory(builder.Segments, builder.Samples);
                // The record gets the reading status, whereas ArchiveFileFactory allocates new
                // files as writing-and-reading.
                handle = EntryRecord.Allocate(location, Gardalor.NewArchive.FileStatuses.Reading, builder.Header);
                return true;
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(ex, "Error recovering a file.");
                return false;
            }
        }
    }
}
