using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class CoreEvent
    {
        // <gen>
        public static object CreateSystemEvent(UnifiedExternalCommandEvent unifiedExternalCommandEvent, object createSystemInitiator) { throw new NotImplementedException(); }
        // </gen>
    }
}
