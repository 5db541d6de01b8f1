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

namespace ServerCore
{
    /// <summary>
    /// Hands a plug-in command for a channel to the server's plug-in functions (the server gives the
    /// handler: its function host's answer for the function and channel).
    /// </summary>
    public class PluginCommandExecutor
    {
        private readonly Func<Guid, Guid, object, object> _execute;

        public PluginCommandExecutor(Func<Guid, Guid, object, object> execute)
        {
            _execute = execute;
        }

        public object ExecuteCommand(Guid channelId, Guid pluginId, object command) => _execute(channelId, pluginId, command);
    }
}
