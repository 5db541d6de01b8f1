/*
 * Declares a disposable reader that reports a reading status, exposes an array of chunk groups and
 * accepts chunk request options.
 */
namespace ArchiveStorage
{
   using System;

   internal interface IFileReaderSession : IDisposable
   {
      Gardalor.NewArchive.FileReadingStatuses ReadingStatus { get; }

      ChunkGroup[] Segments { get; }

      void ApplyOptions(ArchiveCommon.ChunkRequest request);
   }
}
