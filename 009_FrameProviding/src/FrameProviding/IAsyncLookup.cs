/*
 * Asynchronous, cancellable lookup that maps a string key to a string result.
 */
using System.Threading.Tasks;
using System.Threading;
using ExternalSystems.Common.Events;

namespace FrameProviding
{
    public interface IAsyncLookup
    {
        Task<string> LookupAsync(string key, CancellationToken cancellationToken);
    }
}
