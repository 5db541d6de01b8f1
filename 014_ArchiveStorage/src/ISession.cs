/*
 * Declares a disposable session that opens expiration tokens from an integer id and a timeout.
 */
namespace ArchiveStorage
{
   using System;

   internal interface ISession : IDisposable
   {
      IExpirationToken Open(int id, double timeout);
   }
}
