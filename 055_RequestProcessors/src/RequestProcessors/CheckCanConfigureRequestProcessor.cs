/*
 * Lets a client check whether its credentials may configure the server. The request succeeds only
 * when validation finds an authenticated user whose group has CanConfigure, and processing itself
 * does nothing.
 */
using System;
using Gardalor.ClientServer;
using Gardalor.Config;

using ServerAccessDeniedException = ServerCore.ServerAccessDeniedException;
namespace RequestProcessors
{
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = false, NeedLicense = false, CanExecuteWhenIncorrectState = true, NeedSameVersion = false)]
    internal class CheckCanConfigureRequestProcessor : RequestProcessor<CheckCanConfigureCommand>
    {
        private readonly IAuthorizator _authorizator;

        public CheckCanConfigureRequestProcessor(IAuthorizator authorizator)
        {
            _authorizator = authorizator;
        }

        public override string ToString()
        {
            return "CheckCanConfigureCommand";
        }

        protected override Exception _ValidateRequestSafe(CheckCanConfigureCommand c)
        {
            User d = _authorizator.TryGetAuthenticatedUser(c.AuthInfo);

            // A failed authentication and a group without the right both produce the same
            // access-denied exception, named after this processor type.
            if (d == null || !d.Group.CanConfigure)
                return new ServerAccessDeniedException(GetType().Name);

            return null;
        }

        protected override void ProcessRequestInternal(CheckCanConfigureCommand c)
        {
        }
    }
}
