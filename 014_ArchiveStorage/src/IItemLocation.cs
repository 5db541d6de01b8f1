/*
 * Declares a read-only location made of an ArchiveKey and three Guid identifiers.
 */
namespace ArchiveStorage
{
   using System;

   internal interface IItemLocation
   {
      ArchiveKey Description { get; }

      Guid DriveId { get; }

      Guid FolderId { get; }

      Guid FileId { get; }
   }
}
