using System;
using System.Collections.Generic;

namespace Gardalor
{
    [Serializable]

    public class AuthInfo
    {
        // <gen>
        public static AuthInfo CreateFromStrings(object superUser, object superPass) { throw new NotImplementedException(); }
        public string UserName { get; set; }
        public string Password { get; set; }
        public UserType UserType { get; set; }
        // </gen>
    }
}
