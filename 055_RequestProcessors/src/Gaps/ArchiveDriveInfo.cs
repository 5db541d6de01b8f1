using System;

namespace ServerCore
{
    public class ArchiveDriveInfo
    {
    }
}
