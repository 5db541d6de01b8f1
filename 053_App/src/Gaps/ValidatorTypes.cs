namespace Gardalor.Config
{
    /// <summary>What the server's policy turns off for this system.</summary>
    public class ServerPolicy
    {
        public bool IsPriorityPtzDisabled { get; set; }

        public bool IsJuniorAdminDisabled { get; set; }
    }
}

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

namespace Gardalor.Tour
{
}

namespace HeatMaps.Logic
{
}
