using System;

namespace ArchiveKeys
{
    /// <summary>
    /// Marks the archive's records that are written to its files with binary serialization.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, Inherited = false)]
    public sealed class ArchiveSerializable : Attribute
    {
    }
}
