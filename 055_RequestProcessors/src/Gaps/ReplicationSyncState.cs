using System;

namespace ServerCore
{
    public enum ReplicationSyncState
    {
    }
}
