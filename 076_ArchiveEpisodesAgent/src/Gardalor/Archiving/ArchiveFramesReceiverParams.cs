/*
 * Settings for receiving archived frames: group, channel and session ids, video and sound
 * FrameLink values, direction, speed, frame-filtering flags and a search type.
 */
using System;

namespace Gardalor.Archiving {
    /// <summary>
    /// Параметры получения кадров из архива.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public class ArchiveFramesReceiverParams {
        /// <summary>
        /// Every property is get-only, so values are fixed at construction, and binary
        /// serialization restores them through compiler-generated backing fields.
        /// </summary>
        public Guid GroupId { get; }
        public Guid ChannelId { get; }
        public FrameLink VideoLink { get; }
        public FrameLink SoundLink { get; }
        public Guid SessionId { get; }
        public bool IsForward { get; }
        public double Speed { get; }
        public bool CanSkipFrames { get; }
        public bool ForceOnlyI { get; }
        public bool ForceOnlyIfromDb { get; }
        public bool OneVideoFrameOnly { get; }
        public Gardalor.NewArchive.SearchTypes SearchType { get; }
        public bool DisableOldArchive { get; }
    }
}
