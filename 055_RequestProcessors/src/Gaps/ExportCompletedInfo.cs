using System;

namespace ServerCore
{
    public class ExportCompletedInfo
    {
    }
}
