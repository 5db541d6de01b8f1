using System;

namespace ServerCore
{
    public class ServerIsAvailableInfo
    {
    }
}
