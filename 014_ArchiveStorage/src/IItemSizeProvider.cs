/*
 * Declares a public size lookup by item Guid that returns a double rather than a long.
 */
namespace ArchiveStorage
{
   using System;

   public interface IItemSizeProvider
   {
      double GetSize(Guid itemId);
   }
}
