/*
 * Declares a single conversion from a TimedLink to a FileHolder.
 */
namespace ArchiveStorage
{
   internal interface IItemMapper
   {
      FileHolder MapItem(TimedLink link);
   }
}
