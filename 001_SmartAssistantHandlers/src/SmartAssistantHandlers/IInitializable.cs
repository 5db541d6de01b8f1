/*
 * Public contract for types that need an awaitable initialization step.
 */
using System.Threading.Tasks;

namespace SmartAssistantHandlers
{
    public interface IInitializable
    {
        Task InitializeAsync();
    }
}
