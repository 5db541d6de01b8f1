/*
 * Declares a disposable token whose expiry can be checked and reset; the nullable parameter lets
 * callers pass null.
 */
namespace ArchiveStorage
{
   using System;

   internal interface IExpirationToken : IDisposable
   {
      bool IsExpired();

      void SetExpiration(DateTime? expiresAt);
   }
}
