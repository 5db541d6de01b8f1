using System;

namespace Logging
{
    public class BasicAuthorizationCredentials
    {
    }
}
