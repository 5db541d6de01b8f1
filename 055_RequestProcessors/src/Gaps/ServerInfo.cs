using System;

namespace ServerCore
{
    public class ServerInfo
    {
    }
}
