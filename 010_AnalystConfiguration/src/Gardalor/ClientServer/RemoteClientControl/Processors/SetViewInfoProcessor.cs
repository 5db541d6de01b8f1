using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class SetViewInfoProcessor : ClientSideProcessor
    {
        public SetViewInfoProcessor()
        {
        }

        public SetViewInfoProcessor(dynamic viewInfo)
        {
            ViewInfo = viewInfo;
        }

        public dynamic ViewInfo { get; set; }

        public Guid MonitorId { get; set; }
    }
}
