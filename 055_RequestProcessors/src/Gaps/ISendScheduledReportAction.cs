using System;

namespace ServerCore
{
    public interface ISendScheduledReportAction
    {
    }
}
