/*
 * Base class for command processors that take a raw JSON command string, deserialize it into the
 * concrete command type T and pass it to the subclass's typed handler. Subclasses reply through
 * the shared connection controller and response factory, and they may override the Initialize and
 * ReleaseAsync hooks, which do nothing by default.
 */
using System.Text.Json;
using System.Threading.Tasks;
using Gardalor.Network.WebSockets;
using ArchiveEpisodesAgent.WebSockets.CommandProcessors;

namespace ArchiveEpisodesAgent.WebSockets
{
    public abstract class BaseCommandProcessor<T> : IWebSocketCommandProcessor where T : BaseClientCommand
    {
        protected IConnectionController ConnectionController { get; }
        protected ICommandResponseFactory CommandResponseFactory { get; }

        protected abstract Task ProcessCommandAsync(T command);

        protected BaseCommandProcessor(IConnectionController connectionController,
            ICommandResponseFactory commandResponseFactory)
        {
            ConnectionController = connectionController;
            CommandResponseFactory = commandResponseFactory;
        }

        public virtual void Initialize()
        {
            
        }
        
        public virtual Task ReleaseAsync()
        {
            return Task.CompletedTask;
        }

        public Task ProcessCommandAsync(string commandJsonStr)
        {
            // T is resolved by the subclass, so the same text the connection controller already
            // parsed as a BaseClientCommand is read a second time here with all of T's fields.
            var command = JsonSerializer.Deserialize<T>(commandJsonStr);
            return ProcessCommandAsync(command);
        }
    }
}
