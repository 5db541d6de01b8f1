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

        public EventQuery(dynamic strict, Guid plateEventId, dynamic createAll, DateTime startTime, DateTime finishTime, bool arg5, int pageBegin, int pageSize, dynamic arg8, dynamic arg9, bool arg10, dynamic arg11)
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

        public dynamic Strict { get; set; }
        public Guid PlateEventId { get; set; }
        public dynamic CreateAll { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime FinishTime { get; set; }
        public bool Arg5 { get; set; }
        public int PageBegin { get; set; }
        public int PageSize { get; set; }
        public dynamic Arg8 { get; set; }
        public dynamic Arg9 { get; set; }
        public bool Arg10 { get; set; }
        public dynamic Arg11 { get; set; }

    }
}
