using System;

namespace ServerCore
{
    public class RestRouterRegistry
    {
    }
}
