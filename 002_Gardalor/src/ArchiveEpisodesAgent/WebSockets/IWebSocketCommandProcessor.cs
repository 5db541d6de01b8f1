/*
 * Declares a command processor's lifecycle: initialize, process JSON command strings
 * asynchronously, then release asynchronously.
 */
using System.Threading.Tasks;

namespace ArchiveEpisodesAgent.WebSockets
{
    public interface IWebSocketCommandProcessor
    {
        void Initialize();
        
        Task ProcessCommandAsync(string commandJsonStr);

        Task ReleaseAsync();
    }
}
