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
    MetadataOnFiles = 32
  }
}
