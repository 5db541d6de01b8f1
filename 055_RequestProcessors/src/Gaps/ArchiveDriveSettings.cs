using System;

namespace ServerCore
{
    public class ArchiveDriveSettings
    {
    }
}
