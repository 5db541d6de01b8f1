using System;

namespace Gardalor.Archiving
{
    /// <summary>
    /// One event database of a logical drive, as the archive lists them: its id, the drive, its
    /// time range, whether it is one of the listed (new archive) databases, not yet initialised,
    /// and its layout version.
    /// </summary>
    public class ArchiveLogicDrivePart
    {
        public Guid Id { get; }

        public Guid LogicDriveId { get; }

        public DateTime? StartTime { get; set; }

        public DateTime? FinishTime { get; set; }

        public bool IsNewArchive { get; }

        public bool NotInitialized { get; }

        public int DbVersion { get; }

        public ArchiveLogicDrivePart(Guid id, Guid logicDriveId, DateTime? startTime, DateTime? finishTime, bool isNewArchive, bool notInitialized, int dbVersion)
        {
            Id = id;
            LogicDriveId = logicDriveId;
            StartTime = startTime;
            FinishTime = finishTime;
            IsNewArchive = isNewArchive;
            NotInitialized = notInitialized;
            DbVersion = dbVersion;
        }
    }
}
