/*
 * Contract for building a disposable result asynchronously from one argument, honoring a
 * cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ColorTools
{
    public interface IAsyncFactory<TResult, in TArgument> where TResult : IDisposable
    {
        Task<TResult> CreateAsync(TArgument argument, CancellationToken cancellationToken);
    }
}
