using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class RemoteEndPoint
    {
        public string Address { get; set; }
    }
}
