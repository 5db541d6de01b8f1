using System;

namespace ServerCore
{
    public class ExportSource
    {
    }
}
