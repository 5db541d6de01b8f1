/*
 * Sends an asynchronous request for one park code and yields the reply as raw text.
 */
using System.Threading;
using System.Threading.Tasks;

namespace AccessEvents
{
    public interface IRequestSender
    {
        Task<string> SendAsync(string parkCode, CancellationToken cancellationToken);
    }
}
