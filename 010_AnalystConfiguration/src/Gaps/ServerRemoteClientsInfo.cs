using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]

    public class ServerRemoteClientsInfo
    {
        public ServerRemoteClientsInfo()
        {
        }

        public ServerRemoteClientsInfo(object serverGuid, object toList, object consoleClientsInfoList)
        {
            ServerGuid = serverGuid;
            ToList = toList;
            ConsoleClientsInfoList = consoleClientsInfoList;
        }

        public object ServerGuid { get; set; }
        public object ToList { get; set; }
        public object ConsoleClientsInfoList { get; set; }

    }
}
