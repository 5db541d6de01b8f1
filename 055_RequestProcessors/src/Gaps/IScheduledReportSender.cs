using System;

namespace RequestProcessors
{
    public interface IScheduledReportSender<T>
    {
    }
}
