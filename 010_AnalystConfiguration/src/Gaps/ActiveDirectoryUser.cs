using System;
using System.Collections.Generic;

namespace Gardalor.ActiveDirectory
{
    [Serializable]

    public class ActiveDirectoryUser : Gardalor.Config.User
    {
        // <gen>
        public string FullUserName { get; set; }
        // </gen>
    }
}
