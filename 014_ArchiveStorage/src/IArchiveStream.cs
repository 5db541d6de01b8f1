/*
 * Declares a disposable byte source with a settable position, a capacity and reads of a given
 * count.
 */
namespace ArchiveStorage
{
   using System;

   internal interface IArchiveStream : IDisposable
   {
      long Position();

      void SetPosition(long value);

      long Capacity();

      byte[] ReadBytes(int count);
   }
}
