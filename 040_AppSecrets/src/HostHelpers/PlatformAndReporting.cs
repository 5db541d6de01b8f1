using System;
using System.IO;
using System.Security.Cryptography;

namespace HostHelpers
{
    public static class PlatformInfo
    {
        public static bool IsLinux()
        {
            return Environment.OSVersion.Platform == PlatformID.Unix;
        }
    }

    /// <summary>
    /// Fingerprint of a file: Base64 of its SHA-1, without padding; empty for a missing file.
    /// </summary>
    public class FileHasher
    {
        public string ComputeHash(string path)
        {
            if (!File.Exists(path))
                return string.Empty;
            using (var sha1 = SHA1.Create())
            using (var stream = File.OpenRead(path))
                return Convert.ToBase64String(sha1.ComputeHash(stream)).TrimEnd('=');
        }
    }
}

namespace Reporting
{
    /// <summary>
    /// Reports an error code to the server log.
    /// </summary>
    public class ErrorReporter
    {
        private static readonly ErrorReporter Default = new ErrorReporter();

        public static ErrorReporter GetInstance()
        {
            return Default;
        }

        public void ReportError(string code)
        {
            AppServices.Logger.LogError(code);
        }
    }
}
