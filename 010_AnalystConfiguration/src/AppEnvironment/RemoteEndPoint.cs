using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class RemoteEndPoint
    {
        // <gen>
        public string Address { get; set; }
        // </gen>
    }
}
