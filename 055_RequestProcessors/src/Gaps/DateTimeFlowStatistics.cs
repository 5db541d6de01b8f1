using System;

namespace ServerCore
{
    public class DateTimeFlowStatistics
    {
    }
}
