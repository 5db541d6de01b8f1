using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    public interface IAuthorizator
    {
        // <gen>
        User TryGetAuthenticatedUser(AuthInfo authInfo);
        bool AuthenticateSuperUser(AuthInfo authInfo);
        // </gen>
    }
}
