/*
 * Declares a window of Length bytes starting at Offset in Buffer, indexed relative to that offset,
 * with copy and sub-window creation.
 */
using System;
using AgentCore;

namespace Gardalor
{
    public interface IReferencedBytes : IReferenceCopyable, IDisposable
    {
        int Offset { get; }

        int Length { get; }

        byte[] Buffer { get; }

        byte this[int relativeIndex] { get; set; }

        IReferencedBytes CreateReferencedBytesCopy();

        IReferencedBytes CreateSubReferencedBytes(int startIndex, int length);
    }
}
