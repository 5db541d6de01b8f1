using System;

namespace ServerCore
{
    public class RequestContext
    {
    }
}
