using System;

namespace Gardalor.ConfigProviding
{
    /// <summary>
    /// Whether this server's config storage is the system's active storage, and whether it
    /// answers at the URL the caller used.
    /// </summary>
    [Serializable]
    public class StorageStatus
    {
        public StorageStatus(bool isActive, string correctStorageUrl = null)
        {
            IsActive = isActive;
            CorrectStorageUrl = correctStorageUrl;
        }

        public bool IsActive { get; }

        public string CorrectStorageUrl { get; }

        public static StorageStatus Active => new StorageStatus(true);

        public static StorageStatus NonActive => new StorageStatus(false);

        /// <summary>Active, but the storage does not answer at the URL the caller used.</summary>
        public static StorageStatus ActiveInCorrectStorageUrl => new StorageStatus(true, "incorrect");

        public override bool Equals(object obj) => obj is StorageStatus other && other.IsActive == IsActive && other.CorrectStorageUrl == CorrectStorageUrl;

        public override int GetHashCode() => IsActive.GetHashCode() ^ (CorrectStorageUrl ?? string.Empty).GetHashCode();
    }
}
