/*
 * Declares per-item locking by Guid: acquire, release and a check that takes an exclusive flag.
 */
namespace ArchiveStorage
{
   using System;

   internal interface IItemLockManager
   {
      bool HasLock(Guid itemId, bool exclusive);

      void ReleaseLock(Guid itemId);

      void AcquireLock(Guid itemId);
   }
}
