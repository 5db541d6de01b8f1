/*
 * Byte view described by Buffer, Offset and Length and accessed through a relative index. It can
 * create a full copy or a sub-range view.
 */
using System;

namespace Gardalor
{
    public interface IReferencedBytes : IReferencedData
    {
        int Offset { get; }
        int Length { get; }
        byte[] Buffer { get; }
        byte this[int relativeIndex] { get; set; }

        IReferencedBytes CreateReferencedBytesCopy();

        IReferencedBytes CreateSubReferencedBytes(int startIndex, int length);
    }
}
