using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class SetGridInfoProcessor : ClientSideProcessor
    {
        public SetGridInfoProcessor()
        {
        }

        public SetGridInfoProcessor(dynamic gridInfo)
        {
            GridInfo = gridInfo;
        }

        public dynamic GridInfo { get; set; }

        public Guid MonitorId { get; set; }
    }
}
