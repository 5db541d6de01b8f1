/*
 * Declares a single lookup that maps an ArchiveKey to a ThinningRule.
 */
namespace ArchiveStorage
{
   internal interface IFolderLookup
   {
      ThinningRule LookupFolder(ArchiveKey key);
   }
}
