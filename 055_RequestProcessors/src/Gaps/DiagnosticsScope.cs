using System;

namespace ServerCore
{
    public class DiagnosticsScope
    {
    }
}
