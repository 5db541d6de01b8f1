namespace Gardalor.Archiving
{
    using Gardalor.RealTimeFrameProviding;
    using System;

    /// <summary>
    /// Per-channel summary kept in the archive file header: where the first and last frames of each
    /// kind sit in the file and when they were recorded.
    /// </summary>
    [Serializable]
    [ArchiveKeys.ArchiveSerializable]
    public class ArchiveFileHeaderItem
    {
        private Guid srcId;
        private string chName;
        private ArchiveChannelType archiveChannelType;

        /// <summary>
        /// Nullable so an absent value stays distinct from position 0 or the default date; every
        /// field stays null until a record of that kind is written.
        /// </summary>
        private long? firstFramePosition;
        private DateTime? firstFrameDateTime;
        /// <summary>
        /// Kept apart from FirstFramePosition because playback can only start decoding at an
        /// independent frame, which may come after the first frame.
        /// </summary>
        private long? firstIndependentFramePosition;
        private DateTime? firstIndependentFrameDateTime;
        private long? lastFramePosition;
        private DateTime? lastFrameDateTime;
        /// <summary>
        /// FrameId has no nullable wrapper here, so an item with no frames yet holds its default
        /// value.
        /// </summary>
        private FrameId lastFrameId;
        /// <summary>
        /// The sound fields mirror the video ones, so audio can be located apart from the video
        /// frames of the same channel.
        /// </summary>
        private long? firstSoundFramePosition;
        private DateTime? firstSoundFrameDateTime;
        private long? firstSoundIndependentFramePosition;
        private DateTime? firstSoundIndependentFrameDateTime;
        private long? lastSoundFramePosition;
        private DateTime? lastSoundFrameDateTime;
        private FrameId lastSoundFrameId;
        /// <summary>
        /// For faces, index records, moving objects and events only times are stored, not file
        /// positions.
        /// </summary>
        private DateTime? firstFaceTime;
        private DateTime? lastFaceTime;
        private DateTime? firstIndexTime;
        private DateTime? lastIndexTime;
        private DateTime? firstMovingObjectTime;
        private DateTime? lastMovingObjectTime;
        private DateTime? firstEventDateTime;
        private DateTime? lastEventDateTime;

        /// <summary>
        /// Identifier of the archive channel.
        /// </summary>
        public Guid SrcId { get { return this.srcId; } set { this.srcId = value; } }


        /// <summary>
        /// The name of the archive channel.
        /// </summary>
        public string ChName { get { return this.chName; } set { this.chName = value; } }



        /// <summary>
        /// The type of archive header in the archive file header.
        /// </summary>
        public ArchiveChannelType ArchiveChannelType { get { return this.archiveChannelType; } set { this.archiveChannelType = value; } }

        /// <summary>
        /// Position of the first framework in the video archive file.
        /// </summary>
        public long? FirstFramePosition { get { return this.firstFramePosition; } set { this.firstFramePosition = value; } }

        /// <summary>
        /// The timestamp of the first frame entered in the archive.
        /// </summary>
        public DateTime? FirstFrameDateTime { get { return this.firstFrameDateTime; } set { this.firstFrameDateTime = value; } }

        /// <summary>
        /// Position of the first independent framework in the video archive file.
        /// </summary>
        public long? FirstIndependentFramePosition { get { return this.firstIndependentFramePosition; } set { this.firstIndependentFramePosition = value; } }

        /// <summary>
        /// The timestamp of the first recorded independent frame.
        /// </summary>
        public DateTime? FirstIndependentFrameDateTime { get { return this.firstIndependentFrameDateTime; } set { this.firstIndependentFrameDateTime = value; } }

        /// <summary>
        /// The position of the last framework in the archive file.
        /// </summary>
        public long? LastFramePosition { get { return this.lastFramePosition; } set { this.lastFramePosition = value; } }

        /// <summary>
        /// The time stamp of the last frame written to the archive.
        /// </summary>
        public DateTime? LastFrameDateTime { get { return this.lastFrameDateTime; } set { this.lastFrameDateTime = value; } }

        /// <summary>
        /// Identifier of the last frame written to the archive.
        /// </summary>
        public FrameId LastFrameId { get { return this.lastFrameId; } set { this.lastFrameId = value; } }

        /// <summary>
        /// The position of the first sound frame in the video archive file.
        /// </summary>
        public long? FirstSoundFramePosition { get { return this.firstSoundFramePosition; } set { this.firstSoundFramePosition = value; } }

        /// <summary>
        /// The time stamp of the first audio frame recorded in the archive.
        /// </summary>
        public DateTime? FirstSoundFrameDateTime { get { return this.firstSoundFrameDateTime; } set { this.firstSoundFrameDateTime = value; } }

        /// <summary>
        /// The position of the first independent sound frame in the video archive file.
        /// </summary>
        public long? FirstSoundIndependentFramePosition { get { return this.firstSoundIndependentFramePosition; } set { this.firstSoundIndependentFramePosition = value; } }

        /// <summary>
        /// The time stamp of the first independent sound frame recorded in the archive.
        /// </summary>
        public DateTime? FirstSoundIndependentFrameDateTime { get { return this.firstSoundIndependentFrameDateTime; } set { this.firstSoundIndependentFrameDateTime = value; } }

        /// <summary>
        /// The position of the last sound frame in the archive file.
        /// </summary>
        public long? LastSoundFramePosition { get { return this.lastSoundFramePosition; } set { this.lastSoundFramePosition = value; } }

        /// <summary>
        /// The time stamp of the last sound frame recorded in the archive.
        /// </summary>
        public DateTime? LastSoundFrameDateTime { get { return this.lastSoundFrameDateTime; } set { this.lastSoundFrameDateTime = value; } }

        /// <summary>
        /// Identifier of the last sound frame recorded in the archive.
        /// </summary>
        public FrameId LastSoundFrameId { get { return this.lastSoundFrameId; } set { this.lastSoundFrameId = value; } }

        /// <summary>
        /// The time stamp of the first face recorded in the archive.
        /// </summary>
        public DateTime? FirstFaceTime { get { return this.firstFaceTime; } set { this.firstFaceTime = value; } }

        /// <summary>
        /// The time stamp of the last face recorded in the archive.
        /// </summary>
        public DateTime? LastFaceTime { get { return this.lastFaceTime; } set { this.lastFaceTime = value; } }

        /// <summary>
        /// The time stamp of the first record in the archive by location.
        /// </summary>
        public DateTime? FirstIndexTime { get { return this.firstIndexTime; } set { this.firstIndexTime = value; } }

        /// <summary>
        /// The time stamp of the last record in the archive by location.
        /// </summary>
        public DateTime? LastIndexTime { get { return this.lastIndexTime; } set { this.lastIndexTime = value; } }

        /// <summary>
        /// The time stamp of the first record in the object archivers in the archive.
        /// </summary>
        public DateTime? FirstMovingObjectTime { get { return this.firstMovingObjectTime; } set { this.firstMovingObjectTime = value; } }

        /// <summary>
        /// The time stamp of the last record in the object archivers in the archive.
        /// </summary>
        public DateTime? LastMovingObjectTime { get { return this.lastMovingObjectTime; } set { this.lastMovingObjectTime = value; } }

        /// <summary>
        /// The time stamp of the first event in the archive.
        /// </summary>
        public DateTime? FirstEventDateTime { get { return this.firstEventDateTime; } set { this.firstEventDateTime = value; } }

        /// <summary>
        /// The time stamp of the last event in the archive.
        /// </summary>
        public DateTime? LastEventDateTime { get { return this.lastEventDateTime; } set { this.lastEventDateTime = value; } }



        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="ArchiveFileHeaderItem"/> class.
        /// </summary>
        /// <param name="srcId">Identifier of the archive channel. </param>
        public ArchiveFileHeaderItem(Guid srcId)
        {
            // Only the channel id is set here; the name, channel type and all ranges remain at
            // their defaults until assigned.
            this.SrcId = srcId;
        }

        #endregion
    }
}
