using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class RemoteConnectionInfo
    {
        public RemoteConnectionInfo()
        {
        }

        public RemoteConnectionInfo(object getAddress, object getDisplayName, object currentUserName, object getProcessorId, object getServerId)
        {
            GetAddress = getAddress;
            GetDisplayName = getDisplayName;
            CurrentUserName = currentUserName;
            GetProcessorId = getProcessorId;
            GetServerId = getServerId;
        }

        public object GetAddress { get; set; }
        public object GetDisplayName { get; set; }
        public object CurrentUserName { get; set; }
        public object GetProcessorId { get; set; }
        public object GetServerId { get; set; }

        // <gen>
        public string DisplayName { get; set; }
        public bool ClientType { get; set; }
        public List<object> IpAddress { get; set; }
        public string UserName { get; set; }
        // </gen>
    }
}
