/*
 * Shares the Assign, Reserve, Start, Stop, Flush and OpenCursor signatures with IArchiveContext,
 * and adds a key search with an exact flag and range enumeration.
 */
namespace ArchiveStorage
{
   using System;
   using System.Collections.Generic;

   internal interface IDriveManager
   {
      void Assign(ArchiveCommon.ChunkReader reader);

      bool Reserve(Guid driveId, int amount);

      ArchiveCommon.ILayerSource<ArchiveCommon.ArchiveKey> Search(ArchiveCommon.ArchiveKey key, bool exact);

      void Start();

      void Stop();

      IEnumerable<ArchiveCommon.ArchiveRange> Enumerate();

      void Flush();

      ArchiveCommon.ArchiveCursor OpenCursor();
   }
}
