using System;

namespace FaceStorage
{
    /// <summary>
    /// The face licence check. No face licence can be read on this server (no licence key or
    /// licence service is at hand), so the check refuses: the face module is not licensed.
    /// </summary>
    internal static class LicenseValidator
    {
        internal static class SelfTester
        {
            public static bool CheckFaceLicense(Guid moduleId) => false;
        }
    }
}
