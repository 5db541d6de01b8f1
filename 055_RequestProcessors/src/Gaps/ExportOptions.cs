using System;

namespace ServerCore
{
    public class ExportOptions
    {
    }
}
