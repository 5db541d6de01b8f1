/*
 * Each CreateHost call returns a new, independent DispatcherHostService.
 */
using PluginContracts;
using m7PtxAxH3O98Jrwsbct;
namespace ActiveDirectoryAuth
{
    internal class DispatcherHostFactory : IDispatcherHostFactory
    {
        public IContextSource CreateHost()
        {
            return new DispatcherHostService();
        }
    }
}
