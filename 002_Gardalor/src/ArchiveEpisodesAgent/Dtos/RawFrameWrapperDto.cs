using System;
using Gardalor;
using MessagePack;

namespace ArchiveEpisodesAgent.Dtos
{
    /// <summary>
    /// Класс, представлящий кадр 
    /// </summary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class RawFrameWrapperDto
    {
        /// <summary>
        /// Метка времени кадра
        /// </summary>
        [Key(0)]
        public DateTime Timestamp { get; set; }
        
        /// <summary>
        /// Байтовое смещение начала байтов кадра в буфере 
        /// </summary>
        [Key(1)]
        public int UndecodedRefDataOffset { get; set; }
        
        /// <summary>
        /// Длина в байтах данных кадра
        /// </summary>
        [Key(2)]
        public int UndecodedRefDataLength { get; set; }
        
        /// <summary>
        /// Данные кадра
        /// </summary>
        [Key(3)]
        public byte[] UndecodedRefDataBytes { get; set; }
        
        /// <summary>
        /// Filled from GetAdditionalData and passed back through SetAdditionalData.
        /// </summary>
        [Key(4)]
        public byte[] AdditionalData { get; set; }

        /// <summary>
        /// Формат кодека кадра
        /// </summary>
        [Key(5)]
        public FrameEncodingFormats EncodingFormat { get; set; }
        
        /// <summary>
        /// Sent to the receiver, but the reverse conversion does not read it.
        /// </summary>
        [Key(6)]
        public FrameTypes FrameType { get; set; }

        [Key(7)]
        public int DependenciesCount { get; set; }

        /// <summary>
        /// Written by FrameId.ToByteArray and read back from offset 0.
        /// </summary>
        [Key(8)]
        public byte[] FrameIdBytes { get; set; }

        /// <summary>
        /// Null when the frame has no previous frame. The reverse conversion then leaves
        /// PrevFrameId unset.
        /// </summary>
        [Key(9)]
        public byte[]? PrevFrameIdBytes { get; set; }

        /// <summary>
        /// True only for the end-of-archive marker, which carries no frame data. Every other field
        /// keeps its default.
        /// </summary>
        [Key(10)]
        public bool IsEndOfArchive { get; set; }

    }
}
