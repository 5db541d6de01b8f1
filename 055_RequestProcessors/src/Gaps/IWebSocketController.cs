using System;

namespace ServerCore
{
    public interface IWebSocketController
    {
    }
}
