using System;

namespace ServerCore
{
    public class ArchiveManager
    {
    }
}
