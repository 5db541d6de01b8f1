/*
 * Declares a buffer that takes raw frames one at a time and hands them back as arrays through a
 * try-style dequeue, alongside a state and a timestamp.
 */
namespace ArchiveStorage
{
   using System;

   internal interface IFrameBuffer
   {
      Gardalor.Archiving.ExternalSync.DownloadedState State { get; }

      DateTime Timestamp { get; }

      void Push(Gardalor.RealTimeFrameProviding.RawFrameWrapper frame);

      bool TryDequeue(out Gardalor.RealTimeFrameProviding.RawFrameWrapper[] frames, bool all);
   }
}
