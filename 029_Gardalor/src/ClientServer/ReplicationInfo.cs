using System;

namespace Gardalor.ClientServer
{
    /// <summary>The replication state the server reports to clients (the core fills it in).</summary>
    [Serializable]
    public class ReplicationInfo
    {
    }
}
