/*
 * Declares per-owner adding and removing of archive keys. An owner's keys come back as a
 * ReadOnlyCollection, so callers cannot change them through the result.
 */
namespace ArchiveStorage
{
   using System;
   using System.Collections.ObjectModel;

   internal interface IPermissionRegistry
   {
      void AddPermission(Guid ownerId, ArchiveCommon.ArchiveKey key);

      void RemovePermission(Guid ownerId, ArchiveCommon.ArchiveKey key);

      ReadOnlyCollection<ArchiveCommon.ArchiveKey> GetPermissions(Guid ownerId);
   }
}
