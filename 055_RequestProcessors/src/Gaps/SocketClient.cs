using System;

namespace ServerCore
{
    public class SocketClient
    {
    }
}
