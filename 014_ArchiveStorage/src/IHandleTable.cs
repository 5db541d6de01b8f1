/*
 * Declares a table keyed by native IntPtr handles that registers, resolves and releases
 * ArchiveDirectory entries.
 */
namespace ArchiveStorage
{
   using System;

   internal interface IHandleTable
   {
      void Register(IntPtr handle, ArchiveDirectory directory);

      ArchiveDirectory Resolve(IntPtr handle);

      void Release(IntPtr handle);
   }
}
