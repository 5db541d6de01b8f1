using System;

namespace ServerCore
{
    public class PortPair
    {
    }
}
