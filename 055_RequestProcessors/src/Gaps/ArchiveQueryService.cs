using System;

namespace ServerCore
{
    public class ArchiveQueryService
    {
    }
}
