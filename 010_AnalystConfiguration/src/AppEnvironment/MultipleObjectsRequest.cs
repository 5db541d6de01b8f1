using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class MultipleObjectsRequest : Gardalor.ClientServer.ServerRequest
    {
    }
}
