/*
 * Hosts an ActionQueueRunner. Initialize creates the runner and makes its synchronization context
 * current on the calling thread; Run blocks in the runner's loop; Stop ends it. Run and Stop
 * depend on Initialize having run first, since only Initialize sets _actionQueueRunner.
 */
using PluginContracts;
using m7PtxAxH3O98Jrwsbct;
using System.Threading;

namespace ActiveDirectoryAuth
{
    internal class DispatcherHostService : DispatcherHostBase
    {
        private ActionQueueRunner _actionQueueRunner;

        protected override void Initialize()
        {
            _actionQueueRunner = new ActionQueueRunner();
            Context = new DispatcherSynchronizationContext(_actionQueueRunner);
            SynchronizationContext.SetSynchronizationContext(Context);
        }

        protected override void Run()
        {
            _actionQueueRunner.Run();
        }

        protected override void Stop()
        {
            _actionQueueRunner.Stop();
        }
    }
}
