using System;
using System.Security.Cryptography;
using System.Text;

namespace AccessRules
{
    /// <summary>Hash of a user password as the config stores it: SHA-256 of the UTF-8 text, upper-case hex.</summary>
    public static class PasswordHasher
    {
        /// <summary>The hash stored for a password a user sets.</summary>
        public static string GetApplyPasswordHash(string password) => HashString(password);

        public static string HashString(string password)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty));
                var sb = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                    sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }
    }
}
