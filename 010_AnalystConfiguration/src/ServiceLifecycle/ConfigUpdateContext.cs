using System.Threading.Tasks;

namespace ServiceLifecycle
{
    /// <summary>
    /// A part that follows the config: started, stopped (awaitable) and reset when the config is replaced.
    /// </summary>
    public interface ConfigUpdateContext
    {
        void Start();
        Task StopAsync();
        void Reset();
    }
}
