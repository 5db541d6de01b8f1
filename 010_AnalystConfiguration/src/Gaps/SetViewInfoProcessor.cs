using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class SetViewInfoProcessor
    {
        public SetViewInfoProcessor()
        {
        }

        public SetViewInfoProcessor(object viewInfo)
        {
            ViewInfo = viewInfo;
        }

        public object ViewInfo { get; set; }

        // <gen>
        public Guid MonitorId { get; set; }
        // </gen>
    }
}
