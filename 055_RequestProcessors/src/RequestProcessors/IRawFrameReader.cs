/*
 * Disposable frame cursor, where MoveNextAsync advances and CurrentFrame returns the frame at the
 * cursor.
 */
using System;
using System.Threading.Tasks;

namespace RequestProcessors
{
    public interface IRawFrameReader : IDisposable
    {
        Gardalor.RealTimeFrameProviding.RawFrameWrapper CurrentFrame();
        Task<bool> MoveNextAsync();
    }
}
