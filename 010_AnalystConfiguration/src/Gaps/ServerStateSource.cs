using Gardalor;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ServerStateSource
    {
        // <gen>
        public ServerStates GetState() { throw new NotImplementedException(); }
        // </gen>
    }
}
