using System;

namespace ServerCore
{
    public class ArchiveServerInfo
    {
    }
}
