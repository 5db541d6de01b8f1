using System;

namespace ServerCore
{
    public class ServerLocation
    {
    }
}
