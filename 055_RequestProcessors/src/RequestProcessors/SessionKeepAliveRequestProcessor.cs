/*
 * Registers "session_keep_alive" without authentication and defines no handling of its own, so
 * RequestProcessorBase's behaviour applies unchanged.
 */
using Gardalor.ClientServer;
using ServerCore;

namespace RequestProcessors {
    [RawRequestProcessorRegInfo(RequestName = "session_keep_alive", RequestProcessorType = typeof(SessionKeepAliveRequestProcessor), NeedAuth = false)]
    internal class SessionKeepAliveRequestProcessor : RequestProcessorBase {
        public SessionKeepAliveRequestProcessor() {
        }
    }
}
