/*
 * Forwards a critical config change to the common config controller at most once per instance. The
 * first call sets a flag and notifies the controller, and every later call returns at once.
 */
using Gardalor.Config;
using CloudMergeUtilities;
using Contracts;

namespace PeerConnectionManagement
{
    public class CriticalConfigChangeHandler : ICriticalConfigChangeHandler, IBackgroundWorker
    {
        private readonly ICommonConfigController _commonConfigController;
        private bool _isHasClearConfigRestart;

        public CriticalConfigChangeHandler(ICommonConfigController commonConfigController)
        {
            _commonConfigController = commonConfigController;
        }

        public void HandleCriticalConfigChange()
        {
            // Once the flag is set it is never cleared, so repeated peer failures trigger at most
            // one notification.
            if (_isHasClearConfigRestart) return;

            _isHasClearConfigRestart = true;
            _commonConfigController.OnConfigChangedCritical();
        }
    }
}
