using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]

    public class SystemRemoteClientsInfo
    {
        public SystemRemoteClientsInfo()
        {
        }

        public SystemRemoteClientsInfo(object select)
        {
            Select = select;
        }

        public object Select { get; set; }

        // <gen>
        public void GetAllDesktopClientsInfo(object getServerId) { throw new NotImplementedException(); }
        // </gen>
    }
}
