using System;
using Gardalor.NewArchive;

namespace ArchiveCommon
{
    /// <summary>
    /// One stream of the archive: the archive kind, what the stream holds and the id of its owner
    /// (a channel or the archive itself).
    /// </summary>
    [Serializable]
    public struct ArchiveKey : IEquatable<ArchiveKey>
    {
        public readonly ArchiveTypes ArchiveType;
        public readonly MediaTypes MediaType;
        public readonly Guid Id;

        public ArchiveKey(ArchiveTypes archiveType, MediaTypes mediaType, Guid id)
        {
            ArchiveType = archiveType;
            MediaType = mediaType;
            Id = id;
        }

        public bool Equals(ArchiveKey other) => ArchiveType == other.ArchiveType && MediaType == other.MediaType && Id == other.Id;

        public override bool Equals(object obj) => obj is ArchiveKey other && Equals(other);

        public override int GetHashCode() => Id.GetHashCode() ^ ((int)ArchiveType * 397) ^ ((int)MediaType * 7919);

        public static bool operator ==(ArchiveKey a, ArchiveKey b) => a.Equals(b);

        public static bool operator !=(ArchiveKey a, ArchiveKey b) => !a.Equals(b);

        public override string ToString() => $"{ArchiveType}/{MediaType}/{Id:N}";
    }
}
