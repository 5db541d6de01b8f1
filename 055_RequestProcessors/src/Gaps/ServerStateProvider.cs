using System;

namespace ServerCore
{
    public class ServerStateProvider
    {
    }
}
