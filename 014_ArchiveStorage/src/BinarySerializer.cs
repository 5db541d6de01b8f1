/*
 * Packs archive records into caller-supplied byte arrays and unpacks them again. Each Write method
 * copies fields in at an offset and returns how many bytes it advanced, and each Read method takes
 * the same fields back out in the same order. Primitive helpers for bool, int, long, double, Guid,
 * raw bytes and strings sit under composite methods that nest one another; a file collection, for
 * example, holds file records, which hold a descriptor, a status, a header and a body. Most
 * composite blocks begin with a header from ArchiveCommon.HeaderCodec carrying a size, and their
 * Read methods return that recorded size rather than the bytes they consumed. Counts read from the
 * buffer are bounded before arrays are allocated, and file records read back are turned into
 * handles through EntryRecord.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ArchiveStorage {
    /* Это набор методов для сериализации и десериализации
     * типов данных, упакованных в массив байтов.
     */
    internal static class BinarySerializer {
        /// <summary>
        /// Writes one byte taken from BitConverter's one-byte encoding of the flag. The caller must
        /// leave at least one free byte at offset, and the return of 1 lets callers advance their
        /// position.
        /// </summary>
        public static int WriteBool(bool value, byte[] buffer, int offset) {
            Buffer.BlockCopy(BitConverter.GetBytes(value), 0, buffer, offset, 1);
            return 1;
        }
        /* Метод конвертирует массив байт в объект типа bool и
         * записывает результат по ссылке. Возвращает вычисленый
         * размер записанного массива байт.
         */
        public static int ReadBool(byte[] buffer, int offset, out bool value) {
            // ToBoolean treats any nonzero byte as true, so a reader accepts more byte values than
            // WriteBool produces.
            value=BitConverter.ToBoolean(buffer,offset);
            return 1;
        }
        /* Метод конвертирует объект типа long и записывает результат
         * по ссылке. Возвращает вычисленый размер записанного массива
         * байт.
         */
        public static int WriteLong(long value, byte[] buffer, int offset) {
            // BitConverter uses the machine's byte order, so ReadLong gets the same value back
            // only on a machine of the same endianness.
            Buffer.BlockCopy(BitConverter.GetBytes(value), 0, buffer, offset, 8);
            return 8;
        }
        /* Метод конвертирует массив байт в объект типа long и записывает
         * результат по ссылке. Возвращает вычисленый размер записанного массива байт.
         */
        public static int ReadLong(byte[] buffer, int offset, out long value) {
            value=BitConverter.ToInt64(buffer,offset);
            return 8;
        }
        /* Метод конвертирует объект типа int и записывает результат
         * по ссылке. Возвращает вычисленый размер записанного массива байт.
         */
        public static int WriteInt(int value, byte[] buffer, int offset) {
            // Writes four bytes in the machine's byte order. WriteString and the count fields of
            // the composite writers take their length prefixes from this helper.
            Buffer.BlockCopy(BitConverter.GetBytes(value), 0, buffer, offset, 4);
            return 4;
        }
        /* Метод конвертирует массив байт в объект типа int и записывает результат
         * по ссылке. Возвращает вычисленый размер записанного массива байт.
         */
        public static int ReadInt(byte[] buffer, int offset, out int value) {
            // Reads four bytes at offset in machine byte order. ReadString and the count reads of
            // the composite readers get their prefixes from here.
            value=BitConverter.ToInt32(buffer,offset);
            return 4;
        }
        /* Метод конвертирует объект типа Guid и записывает результат
         * по ссылке. Возвращает вычисленый размер записанного массива байт.
         */
        public static int WriteGuid(Guid value, byte[] buffer, int offset) {
            // Copies the 16 bytes of Guid.ToByteArray, which is the layout the Guid(byte[])
            // constructor in ReadGuid expects.
            Buffer.BlockCopy(value.ToByteArray(), 0, buffer, offset, 16);
            return 16;
        }
        /* Метод конвертирует массив байт в объект типа Guid и записывает результат
         * по ссылке. Возвращает вычисленый размер записанного массива байт.
         */
        public static int ReadGuid(byte[] buffer, int offset, out Guid value) {
            // The Guid constructor needs an array of exactly 16 bytes, so the slice is copied out
            // of the larger buffer first.
            byte[] temp = new byte[16];
            Buffer.BlockCopy(buffer, offset, temp, 0, 16);
            value = new Guid(temp);
            return 16;
        }
        /* Метод конвертирует объект типа double и записывает результат
         * по ссылке. Возвращает вычисленый размер записанного массива байт.
         */
        public static int WriteDouble(double value, byte[] buffer, int offset) {
            // Writes the eight bytes of the IEEE 754 value in machine byte order; the two
            // coordinates of Point2D are stored this way.
            Buffer.BlockCopy(BitConverter.GetBytes(value), 0, buffer, offset, 8);
            return 8;
        }
        /* Метод конвертирует массив байт в объект типа double и записывает
         * результат по ссылке. Возвращает вычисленый размер записанного массива байт.
         */
        public static int ReadDouble(byte[] buffer, int offset, out double value) {
            // Rebuilds the double from the eight bytes WriteDouble stored at the same offset.
            value=BitConverter.ToDouble(buffer,offset);
            return 8;
        }
        /// <summary>
        /// Copies the whole source array with no length prefix. The reader must learn the count
        /// elsewhere, as ReadString does from its prefix and ReadShortcutLink does from the
        /// signature length.
        /// </summary>
        public static int WriteBytes(byte[] source, byte[] buffer, int offset) {
            Buffer.BlockCopy(source, 0, buffer, offset, source.Length);
            return source.Length;
        }
        /// <summary>
        /// Checks count against the bytes left after offset before allocating. A corrupt negative
        /// or oversized count therefore throws ArchiveInternalException instead of allocating or
        /// copying past the end.
        /// </summary>
        public static int ReadBytes(byte[] buffer, int offset, int count, out byte[] result) {
            ValidateElementCount(count, 1, buffer, offset);
            result = new byte[count];
            Buffer.BlockCopy(buffer, offset, result, 0, count);
            return count;
        }
        /// <summary>
        /// Layout is a four-byte byte count followed by UTF-16 little-endian bytes. For "ab" that
        /// is the prefix 4 and four bytes, so the method returns 8. A null value throws from
        /// GetBytes.
        /// </summary>
        public static int WriteString(string value, byte[] buffer, int offset) {
            int position = offset;
            byte[] bytes = Encoding.Unicode.GetBytes(value);
            position += WriteInt(bytes.Length, buffer, position);
            position += WriteBytes(bytes, buffer, position);
            return position - offset;
        }
        /// <summary>
        /// The prefix read first is a byte count, not a character count, and ReadBytes rejects a
        /// prefix larger than the rest of the buffer. The return covers prefix plus payload, for
        /// example 8 for a two-character string.
        /// </summary>
        public static int ReadString(byte[] buffer, int offset, out string value) {
            int position = offset;
            int length;
            position += ReadInt(buffer, position, out length);
            byte[] bytes;
            position += ReadBytes(buffer, position, length, out bytes);
            value = Encoding.Unicode.GetString(bytes);
            return position - offset;
        }
        /// <summary>
        /// Stores Start and End as two longs with no header, 16 bytes in all, using
        /// DateTime.ToBinary, which keeps the DateTimeKind alongside the ticks.
        /// </summary>
        public static int WriteTimeRange(DateRange range, byte[] buffer, int offset) {
            int position = offset;
            position += WriteLong(range.Start.ToBinary(), buffer, position);
            position += WriteLong(range.End.ToBinary(), buffer, position);
            return position - offset;
        }
        /// <summary>
        /// Reads the two longs in the order WriteTimeRange wrote them and rebuilds each date with
        /// DateTime.FromBinary. This fixed 16-byte size is what lets ReadFileBody check block
        /// counts with an element size of 16.
        /// </summary>
        public static int ReadTimeRange(byte[] buffer, int offset, out DateRange range) {
            int position = offset;
            long startBinary;
            position += ReadLong(buffer, position, out startBinary);
            DateTime start = DateTime.FromBinary(startBinary);
            long endBinary;
            position += ReadLong(buffer, position, out endBinary);
            DateTime end = DateTime.FromBinary(endBinary);
            range = new DateRange(start, end);
            return position - offset;
        }
        /// <summary>
        /// The header records GetSerializedSize for the layout written below: archive type and
        /// media type as ints, the media Guid, then the index int.
        /// </summary>
        public static int WriteArchiveKey(ArchiveKey key, byte[] buffer, int offset) {
            int position = offset;
            ArchiveCommon.HeaderCodec.WriteHeader(buffer, ref position, ArchiveKey.GetSerializedSize());
            ArchiveCommon.ArchiveKey media = key.Media;
            position += WriteInt((int)media.ArchiveType, buffer, position);
            position += WriteInt((int)media.MediaType, buffer, position);
            position += WriteGuid(media.Id, buffer, position);
            position += WriteInt(key.Index, buffer, position);
            return position - offset;
        }
        /// <summary>
        /// The trailing index is read only when the recorded size equals the current
        /// GetSerializedSize; a key with any other recorded size is built with index 0. The method
        /// returns the recorded size, not the bytes consumed, so a caller advancing by it lands at
        /// the end of the stored block whatever fields were read.
        /// </summary>
        public static int ReadArchiveKey(byte[] buffer, int offset, out ArchiveKey key) {
            int position = offset;
            int size=default;
            ArchiveCommon.HeaderCodec.ReadHeader(buffer, ref position, ref size);
            int archiveTypeValue;
            position += ReadInt(buffer, position, out archiveTypeValue);
            // Enum values are cast without a range check, so an unknown number is kept as it is.
            Gardalor.NewArchive.ArchiveTypes archiveType = (Gardalor.NewArchive.ArchiveTypes)archiveTypeValue;
            int mediaTypeValue;
            position += ReadInt(buffer, position, out mediaTypeValue);
            Gardalor.NewArchive.MediaTypes mediaType = (Gardalor.NewArchive.MediaTypes)mediaTypeValue;
            Guid id;
            position += ReadGuid(buffer, position, out id);
            int index = 0;
            if (size == ArchiveKey.GetSerializedSize()) {
                position += ReadInt(buffer, position, out index);
            }
            key = new ArchiveKey(archiveType, mediaType, id, index);
            return size;
        }
        /// <summary>
        /// Layout is header, file Guid, nested archive key, drive Guid, then folder Guid, the order
        /// ReadFileDescriptor expects.
        /// </summary>
        public static int WriteFileDescriptor(FileLocation location, byte[] buffer, int offset) {
            int position = offset;
            ArchiveCommon.HeaderCodec.WriteHeader(buffer, ref position, FileLocation.ComputeSize());
            position += WriteGuid(location.FileId, buffer, position);
            position += WriteArchiveKey(location.Description, buffer, position);
            position += WriteGuid(location.DriveId, buffer, position);
            position += WriteGuid(location.FolderId, buffer, position);
            return position - offset + 8;
        }
        /// <summary>
        /// Reads fields in the written order but builds FileLocation with the file Guid last, as
        /// its constructor takes them. The return is the header's recorded size.
        /// </summary>
        public static int ReadFileDescriptor(byte[] buffer, int offset, out FileLocation location) {
            int position = offset;
            int size=default;
            ArchiveCommon.HeaderCodec.ReadHeader(buffer, ref position, ref size);
            Guid fileId;
            position += ReadGuid(buffer, position, out fileId);
            ArchiveKey description;
            position += ReadArchiveKey(buffer, position, out description);
            Guid driveId;
            position += ReadGuid(buffer, position, out driveId);
            Guid folderId;
            position += ReadGuid(buffer, position, out folderId);
            location = new FileLocation(description, driveId, folderId, fileId);
            return size;
        }
        /// <summary>
        /// A date stamp is the time as a ToBinary long followed by the position long, 16 bytes with
        /// no header; ReadFileBody bases its name count check on these 16 bytes.
        /// </summary>
        public static int WriteDateStamp(TimedPosition stamp, byte[] buffer, int offset) {
            int position = offset;
            position += WriteLong(stamp.Time.ToBinary(), buffer, position);
            position += WriteLong(stamp.Offset, buffer, position);
            return position - offset;
        }
        public static int ReadDateStamp(byte[] buffer, int offset, out TimedPosition stamp) {
            int position = offset;
            long timeBinary;
            position += ReadLong(buffer, position, out timeBinary);
            DateTime time = DateTime.FromBinary(timeBinary);
            long stampOffset;
            position += ReadLong(buffer, position, out stampOffset);
            stamp = new TimedPosition(time, stampOffset);
            return position - offset;
        }
        /// <summary>
        /// With its header this block takes HeaderSize()+16 bytes, which is the value
        /// Point2D.SerializedSize reports and stores in the header.
        /// </summary>
        public static int WritePoint(Point2D point, byte[] buffer, int offset) {
            int position = offset;
            ArchiveCommon.HeaderCodec.WriteHeader(buffer, ref position, point.SerializedSize());
            position += WriteDouble(point.X, buffer, position);
            position += WriteDouble(point.Y, buffer, position);
            return position - offset;
        }
        /// <summary>
        /// Returns the recorded header size. For a point written by WritePoint this equals the
        /// header plus the two doubles.
        /// </summary>
        public static int ReadPoint(byte[] buffer, int offset, out Point2D point) {
            int position = offset;
            int size=default;
            ArchiveCommon.HeaderCodec.ReadHeader(buffer, ref position, ref size);
            double x;
            position += ReadDouble(buffer, position, out x);
            double y;
            position += ReadDouble(buffer, position, out y);
            point = new Point2D(x, y);
            return size;
        }
        /// <summary>
        /// Field order is name stamp, category stamp, length, folder Guid, file Guid, then
        /// attributes point. ReadFileHeader must follow it exactly because no field is tagged.
        /// </summary>
        public static int WriteFileHeader(HeaderInfo header, byte[] buffer, int offset) {
            int position = offset;
            ArchiveCommon.HeaderCodec.WriteHeader(buffer, ref position, header.ComputeSize());
            position += WriteDateStamp(header.Name, buffer, position);
            position += WriteDateStamp(header.Category, buffer, position);
            position += WriteLong(header.Length, buffer, position);
            position += WriteGuid(header.FolderId, buffer, position);
            position += WriteGuid(header.FileId, buffer, position);
            position += WritePoint(header.Attributes, buffer, position);
            return position - offset;
        }
        public static int ReadFileHeader(byte[] buffer, int offset, out HeaderInfo header) {
            int position = offset;
            int size=default;
            ArchiveCommon.HeaderCodec.ReadHeader(buffer, ref position, ref size);
            TimedPosition name;
            position += ReadDateStamp(buffer, position, out name);
            TimedPosition category;
            position += ReadDateStamp(buffer, position, out category);
            long length;
            position += ReadLong(buffer, position, out length);
            Guid folderId;
            position += ReadGuid(buffer, position, out folderId);
            Guid fileId;
            position += ReadGuid(buffer, position, out fileId);
            Point2D attributes;
            position += ReadPoint(buffer, position, out attributes);
            // The constructor takes the file Guid before the folder Guid, the reverse of the order
            // in the stream.
            header = new HeaderInfo(name, category, length, fileId, folderId, attributes);
            return size;
        }
        /// <summary>
        /// Each array is preceded by its length as an int. For two names and one block the body
        /// holds the header, 4, 32 bytes of names, 4, then 16 bytes of blocks.
        /// </summary>
        public static int WriteFileBody(ArchiveDirectory directory, byte[] buffer, int offset) {
            int position = offset;
            ArchiveCommon.HeaderCodec.WriteHeader(buffer, ref position, directory.ComputeSize());
            position += WriteInt(directory.Names.Length, buffer, position);
            foreach (TimedPosition name in directory.Names) {
                position += WriteDateStamp(name, buffer, position);
            }
            position += WriteInt(directory.Blocks.Length, buffer, position);
            foreach (DateRange block in directory.Blocks) {
                position += WriteTimeRange(block, buffer, position);
            }
            return position - offset;
        }
        public static int ReadFileBody(byte[] buffer, int offset, out ArchiveDirectory directory) {
            int position = offset;
            int size=default;
            ArchiveCommon.HeaderCodec.ReadHeader(buffer, ref position, ref size);
            int nameCount;
            position += ReadInt(buffer, position, out nameCount);
            // Each date stamp takes 16 bytes, so count times 16 is checked against the remaining
            // buffer before the array is allocated.
            ValidateElementCount(nameCount, 16, buffer, position);
            TimedPosition[] names = new TimedPosition[nameCount];
            int blockCount;
            for (int nameIndex=0;nameIndex<nameCount;nameIndex++) {
                position += ReadDateStamp(buffer, position, out names[nameIndex]);
            }
            position += ReadInt(buffer, position, out blockCount);
            // Once the names are consumed, the block count is checked the same way, because each
            // time range is also 16 bytes.
            ValidateElementCount(blockCount, 16, buffer, position);
            DateRange[] blocks = new DateRange[blockCount];
            for (int blockIndex=0;blockIndex<blockCount;blockIndex++) {
                position += ReadTimeRange(buffer, position, out blocks[blockIndex]);
            }
            directory = new ArchiveDirectory(names, blocks);
            return size;
        }
        /// <summary>
        /// The header size adds the record's and the directory's own sizes, because the directory
        /// body is stored inside the record block after the descriptor, status and header.
        /// </summary>
        public static int WriteFileRecord(EntryRecord record, ArchiveDirectory directory, byte[] buffer, int offset) {
            int position = offset;
            ArchiveCommon.HeaderCodec.WriteHeader(buffer, ref position, record.ComputeSize() + directory.ComputeSize());
            position += WriteFileDescriptor(record.FileInitializer, buffer, position);
            position += WriteInt((int)record.GetStatus(), buffer, position);
            position += WriteFileHeader(record.FileHeader, buffer, position);
            position += WriteFileBody(directory, buffer, position);
            return position - offset;
        }
        /// <summary>
        /// Returns the drive Guid separately so ReadFileCollection can compare it with the drive it
        /// is loading. The descriptor, status and header go into EntryRecord.Allocate, whose handle
        /// is returned, and the directory body is returned beside it.
        /// </summary>
        public static int ReadFileRecord(byte[] buffer, int offset, out nint handle, out ArchiveDirectory directory, out Guid driveId) {
            int position = offset;
            int size=default;
            ArchiveCommon.HeaderCodec.ReadHeader(buffer, ref position, ref size);
            FileLocation location;
            position += ReadFileDescriptor(buffer, position, out location);
            driveId = location.DriveId;
            int statusValue;
            position += ReadInt(buffer, position, out statusValue);
            Gardalor.NewArchive.FileStatuses status = (Gardalor.NewArchive.FileStatuses)statusValue;
            HeaderInfo header;
            position += ReadFileHeader(buffer, position, out header);
            position += ReadFileBody(buffer, position, out directory);
            // ReassignDrive later reads and rewrites the record through this same handle.
            handle = EntryRecord.Allocate(location, status, header);
            return size;
        }
        /// <summary>
        /// Writes a header carrying key.GetSize(), then the key's two Guids, index Guid first.
        /// </summary>
        public static int WriteGuidPair(IndexKey key, byte[] buffer, int offset) {
            int position = offset;
            ArchiveCommon.HeaderCodec.WriteHeader(buffer, ref position, key.GetSize());
            position += WriteGuid(key.indexId, buffer, position);
            position += WriteGuid(key.folderId, buffer, position);
            return position - offset;
        }
        public static int ReadGuidPair(byte[] buffer, int offset, out IndexKey key) {
            int position = offset;
            int size=default;
            ArchiveCommon.HeaderCodec.ReadHeader(buffer, ref position, ref size);
            Guid indexId;
            position += ReadGuid(buffer, position, out indexId);
            Guid folderId;
            position += ReadGuid(buffer, position, out folderId);
            key = new IndexKey(indexId, folderId);
            return size;
        }
        /// <summary>
        /// directories is indexed in step with the file pointers, so it must have at least as many
        /// elements as GetFilePointers returns. Each pointer is read back into an EntryRecord and
        /// written with its matching directory.
        /// </summary>
        public static int WriteFileCollection(ArchiveIndex index, ArchiveDirectory[] directories, byte[] buffer, int offset) {
            int position = offset;
            // The header size adds the index's own size to the sizes of all directories, since
            // every directory body is nested inside a file record of this block.
            ArchiveCommon.HeaderCodec.WriteHeader(buffer, ref position, index.CalculateSerializedSize() + directories.Sum((ArchiveDirectory fileLink) => fileLink.ComputeSize()));
            position += WriteGuidPair(index.Key, buffer, position);
            position += WriteInt(index.GetFilePointers().Length, buffer, position);
            for (int fileIndex=0;fileIndex<index.GetFilePointers().Length;fileIndex++) {
                EntryRecord record = EntryRecord.Read(index.GetFilePointers()[fileIndex]);
                position += WriteFileRecord(record, directories[fileIndex], buffer, position);
            }
            return position - offset;
        }
        /// <summary>
        /// Every record whose stored drive Guid differs from driveId is rewritten to driveId
        /// through ReassignDrive, so the resulting index refers to the drive being loaded.
        /// </summary>
        public static int ReadFileCollection(byte[] buffer, int offset, Guid driveId, out ArchiveIndex index, out ArchiveDirectory[] directories) {
            int position = offset;
            int size=default;
            ArchiveCommon.HeaderCodec.ReadHeader(buffer, ref position, ref size);
            IndexKey key;
            position += ReadGuidPair(buffer, position, out key);
            int count;
            position += ReadInt(buffer, position, out count);
            // Each record takes at least one byte, so a count above the number of remaining bytes
            // is rejected before the arrays are allocated.
            ValidateElementCount(count, 1, buffer, position);
            nint[] handles = new nint[count];
            directories = new ArchiveDirectory[count];
            for (int fileIndex=0;fileIndex<count;fileIndex++) {
                Guid recordDriveId;
                position += ReadFileRecord(buffer, position, out handles[fileIndex], out directories[fileIndex], out recordDriveId);
                if (recordDriveId != driveId) {
                    ReassignDrive(handles[fileIndex], driveId);
                }
            }
            index = new ArchiveIndex(key, handles);
            return size;
        }
        /// <summary>
        /// Writes the entry count, then for each entry its archive key followed by its stream
        /// entry. GetEntries is called twice, so both calls must yield the same entries for the
        /// stored count to match.
        /// </summary>
        public static int WriteMediaCatalog(SerializedCache cache, byte[] buffer, int offset) {
            int position = offset;
            ArchiveCommon.HeaderCodec.WriteHeader(buffer, ref position, cache.GetSerializedSize());
            position += WriteInt(cache.GetEntries().Length, buffer, position);
            foreach (KeyValuePair<ArchiveKey, StreamInfo> entry in cache.GetEntries()) {
                ArchiveKey key = entry.Key;
                position += WriteArchiveKey(key, buffer, position);
                StreamInfo stream = entry.Value;
                position += WriteMediaEntry(stream, buffer, position);
            }
            return position - offset;
        }
        public static int ReadMediaCatalog(byte[] buffer, int offset, out SerializedCache cache) {
            int position = offset;
            int size=default;
            ArchiveCommon.HeaderCodec.ReadHeader(buffer, ref position, ref size);
            int count;
            position += ReadInt(buffer, position, out count);
            // This count is bounded to 0 through 500000 rather than against the buffer length,
            // unlike the other counts read here.
            ValidateMediaDescriptionCount(count);
            KeyValuePair<ArchiveKey, StreamInfo>[] entries = new KeyValuePair<ArchiveKey, StreamInfo>[count];
            for (int entryIndex=0;entryIndex<count;entryIndex++) {
                ArchiveKey key;
                position += ReadArchiveKey(buffer, position, out key);
                StreamInfo stream;
                position += ReadMediaEntry(buffer, position, out stream);
                entries[entryIndex] = new KeyValuePair<ArchiveKey, StreamInfo>(key, stream);
            }
            cache = new SerializedCache(entries);
            return size;
        }
        /// <summary>
        /// Layout is header, point, media Guid, then the length-prefixed name.
        /// </summary>
        public static int WriteMediaEntry(StreamInfo stream, byte[] buffer, int offset) {
            int position = offset;
            ArchiveCommon.HeaderCodec.WriteHeader(buffer, ref position, stream.GetSerializedSize());
            position += WritePoint(stream.ArchiveType, buffer, position);
            position += WriteGuid(stream.MediaId, buffer, position);
            position += WriteString(stream.Name, buffer, position);
            return position - offset;
        }
        public static int ReadMediaEntry(byte[] buffer, int offset, out StreamInfo stream) {
            int position = offset;
            int size=default;
            ArchiveCommon.HeaderCodec.ReadHeader(buffer, ref position, ref size);
            Point2D archiveType;
            position += ReadPoint(buffer, position, out archiveType);
            Guid mediaId;
            position += ReadGuid(buffer, position, out mediaId);
            string name;
            position += ReadString(buffer, position, out name);
            // Only three of the stream's components are stored, and the fourth constructor
            // argument is passed as null.
            stream = new StreamInfo(archiveType, mediaId, name, null);
            return size;
        }
        /// <summary>
        /// A folder reference is the nested archive key followed by the folder Guid, under a header
        /// carrying GetSerializedSize.
        /// </summary>
        public static int WriteArchiveReference(FolderLocation location, byte[] buffer, int offset) {
            int position = offset;
            ArchiveCommon.HeaderCodec.WriteHeader(buffer, ref position, location.GetSerializedSize());
            position += WriteArchiveKey(location.Drive, buffer, position);
            position += WriteGuid(location.FolderId, buffer, position);
            return position - offset;
        }
        public static int ReadArchiveReference(byte[] buffer, int offset, out FolderLocation location) {
            int position = offset;
            int size=default;
            ArchiveCommon.HeaderCodec.ReadHeader(buffer, ref position, ref size);
            ArchiveKey drive;
            position += ReadArchiveKey(buffer, position, out drive);
            Guid folderId;
            position += ReadGuid(buffer, position, out folderId);
            location = new FolderLocation(drive, folderId);
            return size;
        }
        /// <summary>
        /// Stores the folder reference, then the number of file Guids, then the Guids themselves at
        /// 16 bytes each.
        /// </summary>
        public static int WriteArchiveIndex(FolderIndex index, byte[] buffer, int offset) {
            int position = offset;
            ArchiveCommon.HeaderCodec.WriteHeader(buffer, ref position, index.GetByteLength());
            position += WriteArchiveReference(index.Folder, buffer, position);
            position += WriteInt(index.FileIds.Length, buffer, position);
            foreach (Guid fileId in index.FileIds) {
                position += WriteGuid(fileId, buffer, position);
            }
            return position - offset;
        }
        public static int ReadArchiveIndex(byte[] buffer, int offset, out FolderIndex index) {
            int position = offset;
            int size=default;
            ArchiveCommon.HeaderCodec.ReadHeader(buffer, ref position, ref size);
            FolderLocation folder;
            position += ReadArchiveReference(buffer, position, out folder);
            int count;
            position += ReadInt(buffer, position, out count);
            // Each Guid is 16 bytes, so a count of 10 needs at least 160 bytes left after the
            // count.
            ValidateElementCount(count, 16, buffer, position);
            Guid[] fileIds = new Guid[count];
            for (int fileIndex=0;fileIndex<count;fileIndex++) {
                position += ReadGuid(buffer, position, out fileIds[fileIndex]);
            }
            index = new FolderIndex(fileIds, folder);
            return size;
        }
        /// <summary>
        /// Unlike most blocks here, a link has no size header. It begins with the fixed
        /// BlockInfo.Signature bytes, followed by the file descriptor and two longs for block
        /// offset and length.
        /// </summary>
        public static int WriteShortcutLink(BlockInfo block, byte[] buffer, int offset) {
            int position = offset;
            position += WriteBytes(BlockInfo.Signature, buffer, position);
            position += WriteFileDescriptor(block.Initializer, buffer, position);
            position += WriteLong(block.Offset, buffer, position);
            position += WriteLong(block.Length, buffer, position);
            return position - offset;
        }
        /// <summary>
        /// Returns the bytes actually consumed, since there is no header size to report.
        /// </summary>
        public static int ReadShortcutLink(byte[] buffer, int offset, out BlockInfo block) {
            int position = offset;
            FileLocation location;
            long blockOffset, length;
            byte[] signature;
            position += ReadBytes(buffer, position, BlockInfo.Signature.Length, out signature);
            // Compares the read bytes with the signature position by position, and any difference
            // throws before the rest is parsed.
            if (signature.Where((byte value, int index) => value != BlockInfo.Signature[index]).Any()) {
                throw new Gardalor.NewArchive.ArchiveInternalException("The title of the link did not pass validation.");
            }
            position += ReadFileDescriptor(buffer, position, out location);
            position += ReadLong(buffer, position, out blockOffset);
            position += ReadLong(buffer, position, out length);
            block = new BlockInfo(blockOffset, length, location);
            return position - offset;
        }
        /// <summary>
        /// Replaces only the drive Guid of the stored location, writing the record's status and
        /// header back unchanged through the same handle.
        /// </summary>
        private static void ReassignDrive(nint handle, Guid driveId) {
            EntryRecord record=EntryRecord.Read(handle);
            FileLocation current=record.FileInitializer;
            FileLocation updated = new FileLocation(current.Description, driveId, current.FolderId, current.FileId);
            EntryRecord.Write(handle, updated, record.GetStatus(), record.FileHeader);
        }
        /// <summary>
        /// The product is computed in long so a large count times element size cannot wrap around
        /// int. For count 1000 and element size 16, the remaining buffer must hold at least 16000
        /// bytes. A count of zero passes whenever position is within the buffer.
        /// </summary>
        private static void ValidateElementCount(int count, int elementSize, byte[] buffer, int position) {
            long available = (long)buffer.Length - position;
            if (count < 0 || (long)count * elementSize > available)
                throw new Gardalor.NewArchive.ArchiveInternalException(String.Format("element count dont pass validation actual = {0}, available bytes = {1}", count, available));
        }
        /// <summary>
        /// The bounds 0 and 500000 are inclusive, and the check does not look at the buffer.
        /// </summary>
        private static void ValidateMediaDescriptionCount(int count) {
            int minMediaDescriptionCount = 0;
            int maxMediaDescriptionCount = 500000;
            if (count<minMediaDescriptionCount || count>maxMediaDescriptionCount)
                throw new Gardalor.NewArchive.ArchiveInternalException(String.Format("mediaDescriptionCount dont pass validation actual = {0}, min = {1}, max = {2}",count,minMediaDescriptionCount,maxMediaDescriptionCount));
        }
    }
    /// <summary>
    /// Immutable pair of doubles used here for file attributes and inside stream entries. Its
    /// serialized form is the header plus 16 bytes for the two coordinates.
    /// </summary>
    public struct Point2D {
        public readonly double X;
        public readonly double Y;
        public Point2D(double x, double y) {
            this.X=x;
            this.Y=y;
        }
        public static Point2D Origin = new Point2D(0d, 0d);
        public static Point2D Tolerance = new Point2D(0.001, 0.001);
        public int SerializedSize() {
            return ArchiveCommon.HeaderCodec.HeaderSize()+16;
        }
        /// <summary>
        /// Compares both coordinates exactly with Double.Equals, so Tolerance plays no part and two
        /// NaN coordinates count as equal. Any object that is not a Point2D, including null, gives
        /// false.
        /// </summary>
        public bool IsEqualTo(object other) {
            if (!(other is Point2D))
                return false;
            Point2D point = (Point2D)other;
            return X.Equals(point.X) && Y.Equals(point.Y);
        }
        /// <summary>
        /// True for zero and every negative value, including negative zero. NaN gives false because
        /// every ordered comparison with NaN is false.
        /// </summary>
        public static bool IsNonPositive(double value) {
            return value <= 0d;
        }
    }
    /// <summary>
    /// Holds a flag together with a long timestamp, both fixed at construction.
    /// </summary>
    internal class TimedFlag {
        public readonly bool IsActive;
        public readonly long Timestamp;
        public TimedFlag(bool isActive, long timestamp) {
            this.IsActive=isActive;
            this.Timestamp=timestamp;
        }
    }
}
