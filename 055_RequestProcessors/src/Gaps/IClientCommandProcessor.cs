using System;

namespace ServerCore
{
    public interface IClientCommandProcessor
    {
    }
}
