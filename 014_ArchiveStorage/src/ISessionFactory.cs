/*
 * Declares the creation of an ISession from a timeout given as a double.
 */
namespace ArchiveStorage
{
   internal interface ISessionFactory
   {
      ISession CreateSession(double timeout);
   }
}
