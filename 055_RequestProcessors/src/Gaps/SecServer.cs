using System;

namespace ServerCore
{
    public class SecServer
    {
    }
}
