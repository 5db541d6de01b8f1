/*
 * Declares a collection of ArchivePointer frames. It supports add and remove, a membership test, a
 * count, and neighbour lookup in both directions. It also offers forward and backward enumeration,
 * per-frame offsets and a time lookup by frame id.
 */
namespace ArchiveStorage
{
   using System;
   using System.Collections.Generic;

   internal interface IItemCollection
   {
      void Add(ArchivePointer frame);

      void RemoveFrame(ArchivePointer frame);

      ArchivePointer Items { get; }

      ArchivePointer Parent { get; }

      int FrameCount { get; }

      IEnumerable<ArchivePointer> ForwardFrames { get; }

      IEnumerable<ArchivePointer> BackwardFrames { get; }

      long ByteOffset();

      ArchivePointer GetNextFrame(ArchivePointer frame);

      ArchivePointer GetPreviousFrame(ArchivePointer frame);

      bool Contains(ArchivePointer frame);

      void SetFrameOffset(ArchivePointer frame, long offset);

      /// <summary>
      /// This try-style lookup must still assign the out time when it returns false.
      /// </summary>
      bool TryGetFrameTime(Guid frameId, out DateTime time);
   }
}
