using System;

namespace Logging
{
    public class ArchiveEventFinder
    {
    }
}
