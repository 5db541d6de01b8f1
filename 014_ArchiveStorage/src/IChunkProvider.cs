/*
 * Declares two ways to get a SemaphoreSlot: without an argument, or by integer index.
 */
namespace ArchiveStorage
{
   internal interface IChunkProvider
   {
      SemaphoreSlot Chunk();

      SemaphoreSlot Chunk(int index);
   }
}
