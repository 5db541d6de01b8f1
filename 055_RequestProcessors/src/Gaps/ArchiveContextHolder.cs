using System;

namespace ServerCore
{
    public class ArchiveContextHolder
    {
    }
}
