using System;

namespace ServerCore
{
    public class ArchiveFramesReceiverFabric
    {
    }
}
