using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    /// <summary>Reads the servers of a multi-server system (the same contract is being written into 029; this copy gives way to it).</summary>
    public interface IMultiServerConfigReader
    {
        bool ConfigExists { get; }
        IEnumerable<SecServer> Servers { get; }
        string GetServerName(Guid serverId);
    }
}
