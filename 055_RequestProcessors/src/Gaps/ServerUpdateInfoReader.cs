using System;

namespace ServerCore
{
    public class ServerUpdateInfoReader
    {
    }
}
