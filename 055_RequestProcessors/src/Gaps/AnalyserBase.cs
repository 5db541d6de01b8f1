using System;

namespace ServerCore
{
    public class AnalyserBase
    {
    }
}
