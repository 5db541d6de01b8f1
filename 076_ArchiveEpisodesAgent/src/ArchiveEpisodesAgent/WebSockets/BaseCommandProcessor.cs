/*
 * Base class for typed command processors. The public string overload deserializes the JSON into
 * the command type T and passes it to the subclass's abstract typed overload. Initialize and
 * ReleaseAsync are empty hooks that subclasses may override. Subclasses reply through the
 * connection controller and response factory exposed here.
 */
using System.Threading.Tasks;

using ArchiveEpisodesAgent.Extensions;

namespace ArchiveEpisodesAgent.WebSockets
{
    public abstract class BaseCommandProcessor<T> : IWebSocketCommandProcessor where T : BaseClientCommand
    {
        protected IConnectionController ConnectionController { get; }
        protected ICommandResponseFactory CommandResponseFactory { get; }

        protected abstract Task ProcessCommandAsync(T command);

        public virtual void Initialize()
        {
        }

        public virtual Task ReleaseAsync()
        {
            return Task.CompletedTask;
        }

        public Task ProcessCommandAsync(string commandJsonStr)
        {
            var command = commandJsonStr.DeserializeFromJsonString<T>();

            return ProcessCommandAsync(command);
        }
    }
}
