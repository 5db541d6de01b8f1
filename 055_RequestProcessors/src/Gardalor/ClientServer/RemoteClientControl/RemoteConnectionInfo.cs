using System;
using Logging;

namespace Gardalor.ClientServer.RemoteClientControl
{
    /// <summary>A client connection of a user: its client id, the user, where it comes from and the client kind.</summary>
    [Serializable]
    public class RemoteConnectionInfo
    {
        public RemoteConnectionInfo(Guid clientId, string userName)
        {
            ClientId = clientId;
            UserName = userName;
        }

        public RemoteConnectionInfo(string ipAddress, Guid clientId, string userName, ClientType clientType)
            : this(clientId, userName)
        {
            IpAddress = ipAddress;
            ClientType = clientType;
        }

        public Guid ClientId { get; set; }
        public string UserName { get; set; }
        public string DisplayName { get; set; }
        public ClientType ClientType { get; set; }
        public string IpAddress { get; set; }
    }
}
