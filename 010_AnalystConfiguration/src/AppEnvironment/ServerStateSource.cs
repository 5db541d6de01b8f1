using Gardalor;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ServerStateSource
    {
        private readonly AppServices.IServerCore _serverCore;

        public ServerStateSource(AppServices.IServerCore serverCore)
        {
            _serverCore = serverCore;
        }

        /// <summary>The running server's state, as its core keeps it.</summary>
        public ServerStates GetState() { return _serverCore.ServerState; }
    }
}
