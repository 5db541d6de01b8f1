/*
 * Declares two operations, Resolve and Normalize, that each take an ArchivePointer and return one.
 */
namespace ArchiveStorage
{
   internal interface IItemTransform
   {
      ArchivePointer Resolve(ArchivePointer pointer);

      ArchivePointer Normalize(ArchivePointer pointer);
   }
}
