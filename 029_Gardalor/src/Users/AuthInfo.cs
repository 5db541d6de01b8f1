using System;

namespace Gardalor
{
    /// <summary>
    /// A caller's credentials: user name and password, the kind of user, and whether the user comes
    /// from an outside directory.
    /// </summary>
    [Serializable]
    public class AuthInfo
    {
        private static AuthInfo current;

        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IsExternalUser { get; set; }
        public UserType UserType { get; set; }
        public string UserDisplayName { get; set; }

        public static AuthInfo CreateFromStrings(string userName, string password)
        {
            return new AuthInfo { UserName = userName, Password = password };
        }

        /// <summary>The built-in administrator's name with no password.</summary>
        public static AuthInfo GetDefault() => new AuthInfo { UserName = "root", Password = string.Empty };

        /// <summary>The credentials this server uses towards other servers (set by the host; the default until then).</summary>
        public static AuthInfo GetCurrent() => current ?? GetDefault();

        public static void SetCurrent(AuthInfo authInfo) => current = authInfo;
    }
}
