/*
 * Declares an internal context that hands out an id, a repository and a handle table, opens
 * sessions and cursors, and exposes start, stop and flush.
 */
namespace ArchiveStorage
{
   using System;

   internal interface IArchiveContext
   {
      Guid ContextId();

      IArchiveRepository Repository();

      IHandleTable HandleTable();

      IArchiveSession OpenSession(ArchivePointer pointer);

      void Assign(ArchiveCommon.ChunkReader reader);

      bool Reserve(Guid driveId, int amount);

      void Start();

      void Stop();

      void Flush();

      ArchiveCommon.ArchiveCursor OpenCursor();
   }
}
