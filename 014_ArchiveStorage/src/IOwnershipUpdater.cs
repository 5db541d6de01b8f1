/*
 * Declares a single call that sets a chunk reader as the owner of the item with the given Guid.
 */
namespace ArchiveStorage
{
   using System;

   internal interface IOwnershipUpdater
   {
      void SetOwner(Guid itemId, ArchiveCommon.ChunkReader owner);
   }
}
