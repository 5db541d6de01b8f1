/*
 * Declares a size computation from a file context and a storage that returns a long.
 */
namespace ArchiveStorage
{
   internal interface IItemSizeCalculator
   {
      long CalculateSize(FileContext context, IArchiveStorage storage);
   }
}
