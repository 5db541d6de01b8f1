namespace DeviceTypes
{
    using System;

    /// <summary>Systems (configs) the client has loaded: names and which system a server is in.</summary>
    public interface ISystemInfoProvider
    {
        Guid GetSystemIdByServer(Guid serverId);

        string GetSystemName(Guid systemId);
    }
}
