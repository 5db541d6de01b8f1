/*
 * Classifies an OperatingSystem by its PlatformID. IsUnix matches only Unix, while IsWindows
 * matches Win32NT, Win32S, Win32Windows and WinCE. MacOSX and Xbox values make both methods return
 * false.
 */
using System;

namespace Mp4Boxes
{
    public static class PlatformExtensions
    {
        public static bool IsUnix(this OperatingSystem system)
        {
            if (system.Platform == PlatformID.Unix) return true;

            return false;
        }

        public static bool IsWindows(this OperatingSystem system)
        {
            PlatformID platformId = system.Platform;
            return platformId == PlatformID.Win32NT ||
                   platformId == PlatformID.Win32S ||
                   platformId == PlatformID.Win32Windows ||
                   platformId == PlatformID.WinCE;
        }
    }
}
