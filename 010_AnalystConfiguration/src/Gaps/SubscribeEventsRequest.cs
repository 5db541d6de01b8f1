using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    [Serializable]

    public class SubscribeEventsRequest : Gardalor.ClientServer.ServerRequest
    {
        // <gen>
        public dynamic ReverseInfoChannelIdAndLastSentRequestId() { throw new NotImplementedException(); }
        // </gen>
    }
}
