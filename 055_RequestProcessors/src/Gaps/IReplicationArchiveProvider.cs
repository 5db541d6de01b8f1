using System;

namespace ServerCore
{
    public interface IReplicationArchiveProvider
    {
    }
}
