using System;
using System.Collections.Generic;

namespace EventUtilities
{
    [Serializable]

    public class UserIdentity
    {
        public UserIdentity()
        {
        }

        public UserIdentity(object getAuthInfo)
        {
            GetAuthInfo = getAuthInfo;
        }

        public object GetAuthInfo { get; set; }

    }
}
