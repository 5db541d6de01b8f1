/*
 * Carries archive playback request parameters over MessagePack with integer keys, so members are
 * serialized by key number, not by name. Keys 0 to 10 fix the wire layout that both ends must
 * share.
 */
using System;
using Gardalor.NewArchive;
using MessagePack;

namespace ArchiveEpisodesAgent.Dtos
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class ArchiveFramesReceiverParamsDto
    {
        [Key(0)]
        public Guid GroupId { get; init; }
        
        [Key(1)]
        public Guid ChannelId { get; init; }

        /// <summary>
        /// Filled by ArchiveFramesReceiverProfile, which uses DateTime.MinValue when no video link
        /// is present.
        /// </summary>
        [Key(2)]
        public DateTime VideoStartTimeUtc { get; init; }

        [Key(3)]
        public DateTime SoundStartTimeUtc { get; init; }

        [Key(4)]
        public Guid SessionId { get; init; }

        [Key(5)]
        public bool IsForward { get; init; }

        [Key(6)]
        public double Speed { get; init; }

        [Key(7)]
        public bool CanSkipFrames { get; init; }
        
        [Key(8)]
        public bool ForceOnlyI { get; init; }

        [Key(9)]
        public bool OneVideoFrameOnly { get; init; }

        [Key(10)]
        public SearchTypes SearchType { get; init; }
    }
}
