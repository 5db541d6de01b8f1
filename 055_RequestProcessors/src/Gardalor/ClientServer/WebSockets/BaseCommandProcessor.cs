using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ServerCore;

namespace Gardalor.ClientServer.WebSockets
{
    /// <summary>
    /// Base of the WebSocket command processors: parses the JSON command text into T and runs it.
    /// </summary>
    public abstract class BaseCommandProcessor<T> : CommandProcessor where T : BaseClientCommand
    {
        protected BaseCommandProcessor(CommandContext connectionController, ClientResponder commandResponseFactory)
        {
            ConnectionController = connectionController;
            CommandResponseFactory = commandResponseFactory;
        }

        protected CommandContext ConnectionController { get; }

        protected ClientResponder CommandResponseFactory { get; }

        protected abstract Task ProcessCommandAsync(T command);

        public virtual void Initialize()
        {
        }

        public virtual Task ReleaseAsync()
        {
            return Task.FromResult(0);
        }

        public Task ProcessCommandAsync(string commandJson)
        {
            var command = JsonConvert.DeserializeObject<T>(commandJson);
            return ProcessCommandAsync(command);
        }
    }
}
