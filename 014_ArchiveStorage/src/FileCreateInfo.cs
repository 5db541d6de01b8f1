using System;
using System.Runtime.InteropServices;
using Gardalor.NewArchive;

namespace ArchiveStorage
{
    /// <summary>
    /// Запись о файле архива, передаваемая через unmanaged область памяти
    /// </summary>
    struct EntryRecord : IFileContainer, IEquatable<EntryRecord>
    {
        public FileLocation FileInitializer
        {
            get
            {
                return fileInitializer;
            }
        }

        /// <summary>
        /// Статус обработки файла
        /// </summary>
        public FileStatuses GetStatus()
        {
            return fileStatus;
        }

        public HeaderInfo FileHeader
        {
            get
            {
                return fileHeader;
            }
        }

        readonly FileLocation fileInitializer;
        readonly FileStatuses fileStatus;
        readonly HeaderInfo fileHeader;
        /// <summary>
        /// Computed once from the marshalled layout; every block from Allocate has this size, and
        /// Read and Write assume it.
        /// </summary>
        /// <summary>
        /// One static lock serializes marshalling for all records, so a Write never interleaves
        /// with a Read or Release on any pointer.
        /// </summary>
        private static readonly object SyncRoot = new object();
        private static readonly System.Collections.Generic.HashSet<IntPtr> Live = new System.Collections.Generic.HashSet<IntPtr>();

        private EntryRecord(FileLocation location, FileStatuses status, HeaderInfo header)
        {
            fileStatus = status;
            fileInitializer = location;
            fileHeader = header;
        }

        /// <summary>
        /// Размещение записи в unmanaged области памяти
        /// </summary>
        /// <param name="location">расположение файла</param>
        /// <param name="status">статус процесса обработки</param>
        /// <param name="header">информация о файле</param>
        /// <returns>указатель на выделенную область</returns>
        public static IntPtr Allocate(FileLocation location, FileStatuses status, HeaderInfo header)
        {
            lock (SyncRoot)
            {
                EntryRecord value = new EntryRecord(location, status, header);
                // The caller owns the returned handle and must free it only through Release. The
                // record is held by a GC handle: it refers to managed objects (the location's
                // key), which a copy into unmanaged memory would not keep valid once the GC moves
                // them.
                IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(value));
                Live.Add(pointer);
                return pointer;
            }
        }

        /// <summary>
        /// A record released already (a file deleted once and handed to a second deletion pass):
        /// its GC handle is freed, and reading it would bring the runtime down, where the unmanaged
        /// copy gave the stale record.
        /// </summary>
        public static bool IsReleased(IntPtr pointer)
        {
            lock (SyncRoot)
            {
                return !Live.Contains(pointer);
            }
        }

        /// <summary>
        /// Чтение записи из unmanaged области памяти
        /// </summary>
        /// <param name="pointer">указатель выданный из <seealso cref="Allocate"/></param>
        /// <returns></returns>
        public static EntryRecord Read(IntPtr pointer)
        {
            lock (SyncRoot)
            {
                // The pointer must come from Allocate and not yet be released.
                if (!Live.Contains(pointer))
                    throw new ObjectDisposedException(nameof(EntryRecord));
                return (EntryRecord)GCHandle.FromIntPtr(pointer).Target;
            }
        }

        /// <summary>
        /// Освобождение unmanaged области памяти
        /// </summary>
        /// <param name="pointer"></param>
        public static void Release(IntPtr pointer)
        {
            lock (SyncRoot)
            {
                // After this call the pointer is invalid for Read and Write; a second Release does nothing.
                if (Live.Remove(pointer))
                    GCHandle.FromIntPtr(pointer).Free();
            }
        }

        /// <summary>
        /// Перезапись записи в unmanaged области памяти
        /// </summary>
        /// <param name="pointer">указатель выданный из <seealso cref="Allocate"/></param>
        /// <param name="location">расположение файла</param>
        /// <param name="status">статус процесса обработки</param>
        /// <param name="header">информация о файле</param>
        public static void Write(IntPtr pointer, FileLocation location, FileStatuses status, HeaderInfo header)
        {
            lock (SyncRoot)
            {
                EntryRecord value = new EntryRecord(location, status, header);
                // The handle must already hold a record written by Allocate or Write.
                if (!Live.Contains(pointer))
                    throw new ObjectDisposedException(nameof(EntryRecord));
                var handle = GCHandle.FromIntPtr(pointer);
                handle.Target = value;
            }
        }

        public int ComputeSize()
        {
            // The 4 bytes hold the status value between the location and the header.
            return ArchiveCommon.HeaderCodec.GetPrefixSize() + FileLocation.ComputeSize() + 4 + fileHeader.ComputeSize();
        }

        /// <summary>
        /// Полное сравнение записей
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool IsSameRecord(object obj)
        {
            if (!(obj is EntryRecord))
            {
                return false;
            }

            EntryRecord other = (EntryRecord)obj;
            if (FileInitializer.IsSameLocation(other.FileInitializer) && GetStatus() == other.GetStatus())
            {
                return FileHeader.MatchesHeader(other.FileHeader);
            }

            return false;
        }

        /// <summary>
        /// Сравнение расположения файла
        /// </summary>
        /// <param name="other"></param>
        /// <returns>true - равные</returns>
        public bool Equals(EntryRecord other)
        {
            // Only the location is compared, which keeps this consistent with GetHashCode.
            return FileInitializer.Equals(other.FileInitializer);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is EntryRecord))
            {
                return false;
            }

            return Equals((EntryRecord)obj);
        }

        public override int GetHashCode()
        {
            return FileInitializer.GetHashCode();
        }
    }

    struct HeaderInfo : IEquatable<HeaderInfo>
    {
        public readonly TimedPosition Name;

        public readonly TimedPosition Category;

        public readonly long Length;

        public readonly Guid FolderId;

        public readonly Guid FileId;

        public readonly Point2D Attributes;

        public HeaderInfo(TimedPosition name, TimedPosition category, long length, Guid fileId, Guid folderId, Point2D attributes)
        {
            Name = name;
            Category = category;
            Length = length;
            FileId = fileId;
            FolderId = folderId;
            Attributes = attributes;
        }

        public int ComputeSize()
        {
            // The 8 bytes hold Length and the two 16s hold FolderId and FileId.
            return ArchiveCommon.HeaderCodec.GetPrefixSize() + Name.Size + Category.Size + 8 + 16 + 16 + Attributes.SerializedSize();
        }

        public bool MatchesHeader(object a)
        {
            if (!(a is HeaderInfo))
            {
                return false;
            }

            HeaderInfo b = (HeaderInfo)a;
            if (Name.IsEqualTo(b.Name) && Category.IsEqualTo(b.Category) && Length.Equals(b.Length) && FolderId.Equals(b.FolderId) && FileId.Equals(b.FileId) && Attributes.Equals(b.Attributes))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Identity is the folder and file pair; names, category, length and attributes are
        /// ignored, matching GetHashCode.
        /// </summary>
        public bool Equals(HeaderInfo other)
        {
            if (FolderId.Equals(other.FolderId) && FileId.Equals(other.FileId))
            {
                return true;
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is HeaderInfo))
            {
                return false;
            }

            return Equals((HeaderInfo)obj);
        }

        public override int GetHashCode()
        {
            return FolderId.GetHashCode() * 31 + FileId.GetHashCode();
        }
    }
}
