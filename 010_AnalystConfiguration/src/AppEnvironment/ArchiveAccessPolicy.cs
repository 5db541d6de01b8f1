using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ArchiveAccessPolicy
    {
        // The edition switches of the server build. A regular server build has them all off: archive
        // rights are checked, the camera-removal route is absent, an old config is not force-upgraded,
        // old backups are kept, and the server is no demo.
        public static bool ThNAiFbGxJ() { return false; }
        public static bool CanRemoveCameras() { return false; }
        public static bool IsForcedUpgradeEnabled() { return false; }
        public static bool IsBackupCleanupEnabled() { return false; }
        public static bool IsDemoMode() { return false; }
    }
}
