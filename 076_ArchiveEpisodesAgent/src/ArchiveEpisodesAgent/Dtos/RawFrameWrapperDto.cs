/*
 * Wire form of a frame built by RawFrameWrapperConverter: ids travel as byte arrays, and reference
 * data as a full buffer plus offset and length. Keys are array positions.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using MessagePack;

namespace ArchiveEpisodesAgent.Dtos
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class RawFrameWrapperDto
    {
        [Key(0)]
        public DateTime Timestamp { get; set; }
        [Key(1)]
        public int UndecodedRefDataOffset { get; set; }
        [Key(2)]
        public int UndecodedRefDataLength { get; set; }

        [Key(3)]
        public byte[] UndecodedRefDataBytes { get; set; }
        [Key(4)]
        public byte[] AdditionalData { get; set; }
        [Key(5)]
        public Gardalor.FrameEncodingFormats EncodingFormat { get; set; }
        [Key(6)]
        public Gardalor.FrameTypes FrameType { get; set; }
        [Key(7)]
        public int DependenciesCount { get; set; }
        /// <summary>
        /// An empty array means no id; the converter accepts null as well.
        /// </summary>
        [Key(8)]
        public byte[] FrameIdBytes { get; set; }
        [Key(9)]
        public byte[] PrevFrameIdBytes { get; set; }
        [Key(10)]
        public bool IsEndOfArchive { get; set; }
    }
}
