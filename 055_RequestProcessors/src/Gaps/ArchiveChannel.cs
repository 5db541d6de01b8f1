using System;

namespace ServerCore
{
    public class ArchiveChannel
    {
    }
}
