using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
namespace Gardalor.ClientServer
{
    /// <summary>State of a push channel agent's link to its device.</summary>
    public enum PushAgentState
    {
        NoConnection,
        ConnectToDevice,
        Active
    }
}
