using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ArchiveAccessPolicy
    {
        // <gen>
        public static bool ThNAiFbGxJ() { throw new NotImplementedException(); }
        public static bool CanRemoveCameras() { throw new NotImplementedException(); }
        public static bool IsForcedUpgradeEnabled() { throw new NotImplementedException(); }
        public static bool IsBackupCleanupEnabled() { throw new NotImplementedException(); }
        public static bool IsDemoMode() { throw new NotImplementedException(); }
        // </gen>
    }
}
