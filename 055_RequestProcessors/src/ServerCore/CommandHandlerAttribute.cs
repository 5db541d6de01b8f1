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
    /// Marks a WebSocket command processor with the command type it handles.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class CommandHandlerAttribute : Attribute
    {
        public CommandHandlerAttribute(CommandType commandType)
        {
            CommandType = commandType;
        }

        public CommandType CommandType { get; }
    }
}
