using System;

namespace ServerCore
{
    public class ConnectionRegistry
    {
    }
}
