using System;

namespace ServerCore
{
    /// <summary>Reads the servers of a multi-server system.</summary>
    public interface IMultiServerConfigReader
    {
        string GetServerName(Guid serverId);
    }
}
