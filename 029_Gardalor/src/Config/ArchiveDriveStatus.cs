namespace Gardalor.Config
{
    /// <summary>
    /// The state the archive found a configured drive in.
    /// </summary>
    public enum ArchiveDriveStatus
    {
        Unchecked = 0,
        Normal,
        NoExist,
        DriveUnavailable,
        IOError,
        ConfigIsMissing,
        NoDeserialize,
        NoEqualArchiveIdentificator,
        AnotherArchive,
        DublicateDriveId,
        LogicDriveNotConfigured,
        NoStartingLogicDrive,
        NonStandartDrive,
        NonConsistentDrive
    }
}
