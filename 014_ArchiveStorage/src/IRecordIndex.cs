/*
 * Declares StreamInfo storage and lookup by key, ThinningRule listing, and creating and applying
 * snapshots.
 */
namespace ArchiveStorage
{
   using System.Collections.Generic;

   internal interface IRecordIndex
   {
      void StoreRecord(ArchiveKey key, StreamInfo info);

      /// <summary>
      /// The two overloads differ by key type: ArchiveCommon.ArchiveKey here and the unqualified
      /// ArchiveKey below.
      /// </summary>
      bool TryGetInfo(ArchiveCommon.ArchiveKey key, out StreamInfo info);

      bool TryGetInfo(ArchiveKey key, out StreamInfo info);

      List<ThinningRule> ListItems(ArchiveCommon.ArchiveKey key);

      SerializedCache CreateSnapshot();

      void ApplySnapshot(SerializedCache snapshot);
   }
}
