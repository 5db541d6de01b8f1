using System;

namespace ServerCore
{
    public class ArchiveSearchNotification
    {
    }
}
