using System;

namespace ServerCore
{
    public class ServerUpdateInfo
    {
    }
}
