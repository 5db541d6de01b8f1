using System;

namespace SerializationMarkers
{
    /// <summary>
    /// Marks a type whose instances are written to and read back from the archive.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface, Inherited = false)]
    public sealed class ArchiveMarkerAttribute : Attribute
    {
    }
}
