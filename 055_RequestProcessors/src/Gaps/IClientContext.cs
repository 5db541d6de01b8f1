using System;

namespace ServerCore
{
    public interface IClientContext
    {
    }
}
