/*
 * Declares a disposable session that exposes a root pointer and a directory handle, and opens
 * disposable file reader sessions.
 */
namespace ArchiveStorage
{
   using System;

   internal interface IArchiveSession : IDisposable
   {
      ArchivePointer Root();

      IFileReaderSession OpenSession(DateTime time, Gardalor.NewArchive.SearchTypes searchType, bool forward);

      ArchiveDirectory Handle();
   }
}
