using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ServerStateSource
    {
        // <gen>
        public bool GetState() { throw new NotImplementedException(); }
        // </gen>
    }
}
