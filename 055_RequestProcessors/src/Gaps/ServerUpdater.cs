using System;

namespace ServerCore
{
    public class ServerUpdater
    {
    }
}
