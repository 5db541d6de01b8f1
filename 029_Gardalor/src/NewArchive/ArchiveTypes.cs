namespace Gardalor.NewArchive
{
  using System.Runtime.CompilerServices;

  /// <summary>
  /// TypeForwardedFrom keeps serialized data that names the Common assembly resolvable to this
  /// type.
  /// </summary>
  [TypeForwardedFrom("Common")]
  [System.Flags]
  public enum ArchiveTypes
  {
    /// <summary>
    /// Values skip 4, so a new member must not assume the bits are contiguous.
    /// </summary>
    None = 0,
    Unknown = 0,
    Main = 1,
    Reserved = 2,
    SdCards = 8,
    Duplicate = 16,
    /// <summary>
    /// The archive's metadata kept in files (fragment lookup without the frames).
    /// </summary>
    MetadataOnFiles = 32,
    /// <summary>
    /// The kinds of data the archive engine keeps per channel, and the drive roles it writes to.
    /// </summary>
    Video = 64,
    Sound = 128,
    StructuredTextData = 256,
    TagsData = 512,
    Base = 1024,
    NewSrv = 2048,
    Archive = 4096,
    Storage = 8192,
    Backup = 16384,
    Local = 32768,
    Global = 65536,
    // Stream formats and merged streams the request processors (055) ask the archive for.
    Bf06Hlsv1 = 131072,
    FramesJpegMp4V1 = 262144,
    MotionFragment = 524288,
    StorageApiMergedMotion = 1048576,
    // The archives a client lists per channel besides the main one (053's archive server resolver):
    // its compressed copy and the snapshots.
    NewCompressed = 2097152,
    Snapshots = 4194304,
    video = Video,
    audio = Sound,
    AChannel = Sound
  }
}
