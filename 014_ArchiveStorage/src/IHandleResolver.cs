/*
 * Declares a single mapping from an ArchivePointer to an ArchiveDirectory.
 */
namespace ArchiveStorage
{
   internal interface IHandleResolver
   {
      ArchiveDirectory GetHandleFor(ArchivePointer pointer);
   }
}
