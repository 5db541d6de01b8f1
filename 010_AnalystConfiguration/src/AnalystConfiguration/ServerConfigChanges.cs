using System;
using Gardalor.ConfigProviding;

namespace AnalystConfiguration
{
    /// <summary>
    /// The server's common config controller (029 Gardalor.Config.ICommonConfigController, as the server
    /// registers it) in the form 010 reads: its CommonConfigChanging event, which the server's
    /// controller raises before a new config replaces the old one (029's interface does not name it).
    /// </summary>
    public class ServerConfigChanges : ICommonConfigController
    {
        private readonly object _controller;

        public ServerConfigChanges(Gardalor.Config.ICommonConfigController controller)
        {
            _controller = controller;
        }

        public event Action<CommonConfigChangingEventArgs> CommonConfigChanging
        {
            add { _controller?.GetType().GetEvent(nameof(CommonConfigChanging))?.AddEventHandler(_controller, value); }
            remove { _controller?.GetType().GetEvent(nameof(CommonConfigChanging))?.RemoveEventHandler(_controller, value); }
        }
    }
}
