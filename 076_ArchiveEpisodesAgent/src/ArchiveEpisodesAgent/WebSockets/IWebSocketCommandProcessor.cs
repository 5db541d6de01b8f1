/*
 * Handler for JSON command strings, with a separate Initialize step and an asynchronous
 * ReleaseAsync step.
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
