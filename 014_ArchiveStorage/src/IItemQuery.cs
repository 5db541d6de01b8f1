/*
 * Declares the Remove and Query members that IArchiveRepository also declares, with the same
 * signatures.
 */
namespace ArchiveStorage
{
   using System.Collections.Generic;

   internal interface IItemQuery
   {
      void Remove(ArchivePointer pointer);

      List<ArchivePointer> Query(long limit, List<IArchiveStorage> storages);
   }
}
