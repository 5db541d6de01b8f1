using System;

namespace ServerCore
{
    public class ServerResponse
    {
    }
}
