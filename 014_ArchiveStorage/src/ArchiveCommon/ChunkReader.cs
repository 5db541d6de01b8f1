using System;
using System.IO;
using Gardalor;
using Gardalor.Common;
using Gardalor.RawFrames;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveCommon
{
    /// <summary>
    /// One frame as the archive stores it: the stream key, the frame information, the frame's
    /// additional data and its bytes. Serialized (GetDataLength/CopyDataTo, read back by Parse)
    /// it is the information, the additional data and the bytes, each with its length; the key is
    /// not stored, the reader sets it from the file it reads (Media).
    /// </summary>
    public class ChunkReader : IDisposable
    {
        private const int Version = 1;

        private ArchiveKeys.ChunkBytes data;

        public ArchiveKey Key;

        public ChunkInfo Info;

        public byte[] AdditionalData;

        private ChunkReader(ArchiveKey key, ChunkInfo info, byte[] additionalData, ArchiveKeys.ChunkBytes data)
        {
            Key = key;
            Info = info ?? throw new ArgumentNullException(nameof(info));
            AdditionalData = additionalData;
            this.data = data ?? new ArchiveKeys.ChunkBytes(new byte[0]);
        }

        public static ChunkReader Create(ArchiveKey key, ChunkInfo info, byte[] additionalData, IPixelBuffer data)
        {
            var payload = data as ArchiveKeys.ChunkBytes ?? new ArchiveKeys.ChunkBytes(data?.GetPixels() ?? new byte[0]);
            return new ChunkReader(key, info, additionalData, payload);
        }

        /// <summary>
        /// The key of the stream, under the name the readers use.
        /// </summary>
        public ArchiveKey Media
        {
            get => Key;
            set => Key = value;
        }

        public Guid CameraId => Key.Id;

        public ArchiveKeys.ChunkBytes Data => data;

        /// <summary>
        /// The bytes, as a link record is told from a frame by them.
        /// </summary>
        public ArchiveKeys.ChunkBytes Signature => data;

        public bool IsDeltaFrame() => Info.EncodingFormat.IsDependentFrame();

        public int GetDataLength() => 4 + 8 + 24 + 4 + 4 + 1 + 4 + (AdditionalData?.Length ?? 0) + 4 + data.GetCount();

        public int GetSize() => GetDataLength();

        public int GetLength() => GetDataLength();

        public int GetDataSize() => data.GetCount();

        public int GetMediaFrameSize() => data.GetCount();

        public void CopyDataTo(byte[] buffer, int offset)
        {
            using (var stream = new MemoryStream(buffer, offset, GetDataLength()))
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(Version);
                writer.Write(Info.Timestamp.ToBinary());
                writer.Write(Info.Id.ToByteArray());
                writer.Write(Info.EntryCount);
                writer.Write((int)Info.EncodingFormat);
                writer.Write(Info.GetHasBFrames());
                writer.Write(AdditionalData?.Length ?? -1);
                if (AdditionalData != null)
                    writer.Write(AdditionalData);
                writer.Write(data.GetCount());
                writer.Write(data.GetArray(), data.GetOffset(), data.GetCount());
            }
        }

        public static ChunkReader Parse(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            using (var reader = new BinaryReader(stream))
            {
                if (reader.ReadInt32() != Version)
                    throw new InvalidDataException("Unknown archive chunk version.");
                DateTime time = DateTime.FromBinary(reader.ReadInt64());
                var id = new FrameId();
                id.FromByteArray(reader.ReadBytes(24), 0);
                int entryCount = reader.ReadInt32();
                var format = (FrameEncodingFormats)reader.ReadInt32();
                bool hasB = reader.ReadBoolean();
                int additionalLength = reader.ReadInt32();
                byte[] additional = additionalLength >= 0 ? reader.ReadBytes(additionalLength) : null;
                int length = reader.ReadInt32();
                int start = (int)stream.Position;
                if (length < 0 || start + length > bytes.Length)
                    throw new InvalidDataException("Archive chunk is cut.");
                var info = new ChunkInfo(time, id, entryCount, format, hasB);
                return new ChunkReader(default(ArchiveKey), info, additional, new ArchiveKeys.ChunkBytes(bytes, start, length));
            }
        }

        public ChunkReader Clone()
        {
            var info = new ChunkInfo(Info.Timestamp, Info.Id, Info.EntryCount, Info.EncodingFormat, Info.GetHasBFrames());
            return new ChunkReader(Key, info, AdditionalData, new ArchiveKeys.ChunkBytes(data.ToArray()));
        }

        public void Dispose()
        {
            data?.Dispose();
        }
    }
}
