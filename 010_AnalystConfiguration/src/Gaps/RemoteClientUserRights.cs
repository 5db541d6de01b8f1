using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class RemoteClientUserRights
    {
        // <gen>
        public object MessengerCanReceiveMessages { get; set; }
        // </gen>
    }
}
