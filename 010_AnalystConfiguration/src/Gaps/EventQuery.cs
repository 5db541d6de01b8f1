using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class EventQuery
    {
        public EventQuery()
        {
        }

        public EventQuery(object strict, Guid plateEventId, object createAll, DateTime startTime, DateTime finishTime, bool arg5, int pageBegin, int pageSize, object arg8, object arg9, bool arg10, object arg11)
        {
            Strict = strict;
            PlateEventId = plateEventId;
            CreateAll = createAll;
            StartTime = startTime;
            FinishTime = finishTime;
            Arg5 = arg5;
            PageBegin = pageBegin;
            PageSize = pageSize;
            Arg8 = arg8;
            Arg9 = arg9;
            Arg10 = arg10;
            Arg11 = arg11;
        }

        public object Strict { get; set; }
        public Guid PlateEventId { get; set; }
        public object CreateAll { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime FinishTime { get; set; }
        public bool Arg5 { get; set; }
        public int PageBegin { get; set; }
        public int PageSize { get; set; }
        public object Arg8 { get; set; }
        public object Arg9 { get; set; }
        public bool Arg10 { get; set; }
        public object Arg11 { get; set; }

    }
}
