/*
 * Disposable data that can create a referenced copy of itself.
 */
using System;

namespace Gardalor
{
    public interface IReferencedData : IDisposable
    {
        IReferencedData CreateReferencedCopy();
    }
}
