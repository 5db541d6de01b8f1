using System;

namespace ServerCore
{
    public class ArchiveServiceClient
    {
    }
}
