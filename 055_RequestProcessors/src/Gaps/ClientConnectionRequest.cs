using System;
using ServerCore;

namespace ServerCore
{
    public class ClientConnectionRequest
    {
    }
}
