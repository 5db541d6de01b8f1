using System;

namespace ServerCore
{
    public interface IServerReserving
    {
    }
}
