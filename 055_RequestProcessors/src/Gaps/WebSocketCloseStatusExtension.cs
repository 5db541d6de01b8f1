using System;

namespace ServerCore
{
    public class WebSocketCloseStatusExtension
    {
    }
}
