using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Monitoring;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    /// <summary>How an operator workstation is connected: address, names, ids, kind.</summary>
    [Serializable]
    public class RemoteConnectionInfo
    {
        public RemoteConnectionInfo()
        {
        }

        public RemoteConnectionInfo(string ipAddress, string displayName, string userName, Guid clientId, Guid monitorId)
        {
            IpAddress = ipAddress;
            DisplayName = displayName;
            UserName = userName;
            ClientId = clientId;
            MonitorId = monitorId;
        }

        public string IpAddress { get; set; }
        public string DisplayName { get; set; }
        public string UserName { get; set; }
        public Guid ClientId { get; set; }
        public Guid MonitorId { get; set; }
        public ClientType ClientType { get; set; } = ClientType.Desktop;
    }

    /// <summary>What a workstation's monitor shows.</summary>
    [Serializable]
    public class MonitorInfo
    {
        public int MonitorNum { get; set; }
    }

    /// <summary>The rights of the user at a workstation that other clients need.</summary>
    [Serializable]
    public class RemoteClientUserRights
    {
        public object MessengerCanReceiveMessages { get; set; }
    }

    /// <summary>What a workstation answered about its monitor.</summary>
    [Serializable]
    public class ClientMonitorInfo
    {
        public object ActiveGridMode { get; set; }
        public object MonitoringGridInfo { get; set; }
        public MonitorInfo MonitorInfo { get; set; } = new MonitorInfo();
    }

    /// <summary>One connected workstation: its connection, monitor and user rights.</summary>
    [Serializable]
    public class RemoteClientInfo
    {
        public RemoteClientInfo()
        {
        }

        public RemoteClientInfo(object activeGridMode, object monitoringGridInfo, RemoteConnectionInfo remoteConnectionInfo, RemoteClientUserRights userRights)
        {
            ActiveGridMode = activeGridMode;
            MonitoringGridInfo = monitoringGridInfo;
            RemoteConnectionInfo = remoteConnectionInfo;
            UserRights = userRights;
        }

        public object ActiveGridMode { get; set; }
        public object MonitoringGridInfo { get; set; }
        public RemoteConnectionInfo RemoteConnectionInfo { get; set; }
        public RemoteClientUserRights UserRights { get; set; }
        public MonitorInfo MonitorInfo { get; set; } = new MonitorInfo();
    }
}

namespace Gardalor.ClientServer.RemoteClientControl
{
    using Gardalor.ClientServer.RemoteClientControl.Processors;

    /// <summary>The clients connected to one server: workstations and console (mobile, web) clients.</summary>
    [Serializable]
    public class ServerRemoteClientsInfo
    {
        public ServerRemoteClientsInfo()
        {
        }

        public ServerRemoteClientsInfo(Guid serverId, List<RemoteClientInfo> desktopClients, List<RemoteConnectionInfo> mobileAndWebClients)
        {
            ServerId = serverId;
            DesktopClients = desktopClients ?? new List<RemoteClientInfo>();
            MobileAndWebClients = mobileAndWebClients ?? new List<RemoteConnectionInfo>();
        }

        public Guid ServerId { get; set; }
        public List<RemoteClientInfo> DesktopClients { get; set; } = new List<RemoteClientInfo>();
        public List<RemoteConnectionInfo> MobileAndWebClients { get; set; } = new List<RemoteConnectionInfo>();
    }

    /// <summary>The clients of all servers of the system.</summary>
    [Serializable]
    public class SystemRemoteClientsInfo
    {
        public SystemRemoteClientsInfo()
        {
        }

        public SystemRemoteClientsInfo(List<ServerRemoteClientsInfo> allServersRemoteClients)
        {
            AllServersRemoteClients = allServersRemoteClients ?? new List<ServerRemoteClientsInfo>();
        }

        public List<ServerRemoteClientsInfo> AllServersRemoteClients { get; set; } = new List<ServerRemoteClientsInfo>();

        /// <summary>The workstations connected to the server with the id.</summary>
        public List<RemoteClientInfo> GetAllDesktopClientsInfo(Guid serverId)
        {
            return AllServersRemoteClients.Where(s => s.ServerId == serverId).SelectMany(s => s.DesktopClients ?? new List<RemoteClientInfo>()).ToList();
        }

        public List<RemoteClientInfo> GetAllDesktopClientsInfo()
        {
            return AllServersRemoteClients.SelectMany(s => s.DesktopClients ?? new List<RemoteClientInfo>()).ToList();
        }
    }
}
