using System;

namespace ServerCore
{
    public class ServerInfoEx
    {
    }
}
