using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class SetGridInfoProcessor
    {
        public SetGridInfoProcessor()
        {
        }

        public SetGridInfoProcessor(object gridInfo)
        {
            GridInfo = gridInfo;
        }

        public object GridInfo { get; set; }

        // <gen>
        public Guid MonitorId { get; set; }
        // </gen>
    }
}
