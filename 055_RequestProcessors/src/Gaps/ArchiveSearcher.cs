using System;

namespace ServerCore
{
    public class ArchiveSearcher
    {
    }
}
