using System;

namespace ServerCore
{
    public enum InternalServerState
    {
    }
}
