using System;

namespace ServerCore
{
    public interface IServerInfoProvider
    {
    }
}
