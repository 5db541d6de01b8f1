/*
 * Two factories let callers choose, through one interface, between the single-server manager and
 * the per-server multi-server manager.
 */
namespace CydaTra.BrirarelManagerFiles
{
    class OneServerBrirarelManagerFactory : IBrirarelManagerFactory
    {
        public BrirarelManager GetBrirarelManager()
        {
            return new BrirarelManager();
        }
    }

    class MultyServerBrirarelManagerFactory : IBrirarelManagerFactory
    {
        public BrirarelManager GetBrirarelManager()
        {
            return new BrirarelMultyServerManager();
        }
    }
}
