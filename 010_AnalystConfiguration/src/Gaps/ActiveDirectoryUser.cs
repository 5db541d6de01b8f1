using System;
using System.Collections.Generic;

namespace Gardalor.ActiveDirectory
{
    [Serializable]

    public class ActiveDirectoryUser
    {
        // <gen>
        public string FullUserName { get; set; }
        // </gen>
    }
}
