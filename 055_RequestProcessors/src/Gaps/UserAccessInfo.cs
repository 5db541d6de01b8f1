using System;

namespace Logging
{
    public class UserAccessInfo
    {
    }
}
