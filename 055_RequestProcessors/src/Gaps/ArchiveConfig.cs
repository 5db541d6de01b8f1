using System;

namespace ServerCore
{
    public class ArchiveConfig
    {
    }
}
