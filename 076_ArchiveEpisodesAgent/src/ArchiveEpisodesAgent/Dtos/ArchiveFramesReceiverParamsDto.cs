/*
 * MessagePack contract for archive playback receiver settings. It is serialized as an array whose
 * positions come from the Key numbers, not from property names.
 */
using System;
using Gardalor.NewArchive;
using MessagePack;

namespace ArchiveEpisodesAgent.Dtos
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class ArchiveFramesReceiverParamsDto
    {
        /// <summary>
        /// Renumbering or reordering keys breaks compatibility with the peer; init-only setters
        /// allow values to be set once during deserialization or initialization.
        /// </summary>
        [Key(0)] public Guid GroupId { get; init; }
        [Key(1)] public Guid ChannelId { get; init; }
        [Key(2)] public DateTime VideoStartTimeUtc { get; init; }
        [Key(3)] public DateTime SoundStartTimeUtc { get; init; }
        [Key(4)] public Guid SessionId { get; init; }
        [Key(5)] public bool IsForward { get; init; }
        [Key(6)] public double Speed { get; init; }
        [Key(7)] public bool CanSkipFrames { get; init; }
        [Key(8)] public bool ForceOnlyI { get; init; }
        [Key(9)] public bool OneVideoFrameOnly { get; init; }
        [Key(10)] public SearchTypes SearchType { get; init; }
    }
}
