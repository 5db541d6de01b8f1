using System;
using System.Collections.Generic;

namespace Gardalor
{
    [Serializable]

    public class AuthInfo
    {
        // <gen>
        public static AuthInfo CreateFromStrings(string userName, string password) { return new AuthInfo { UserName = userName, Password = password }; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public UserType UserType { get; set; }
        // </gen>
    }
}
