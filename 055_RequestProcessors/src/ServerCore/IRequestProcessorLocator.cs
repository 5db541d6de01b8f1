using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using Gardalor.ClientServer.WebSockets;

namespace ServerCore
{
    /// <summary>
    /// The host's container as the WebSocket session sees it: a scope per session (disposed with it),
    /// and the command processor for a command type, created for the session's context.
    /// </summary>
    public interface IRequestProcessorLocator
    {
        IRequestProcessorLocator BeginLifetimeScope();
        CommandProcessor GetWebSocketCommandProcessor(CommandType commandType, CommandContext context);
    }
}
