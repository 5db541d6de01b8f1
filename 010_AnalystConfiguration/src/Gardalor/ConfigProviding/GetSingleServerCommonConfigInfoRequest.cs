using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class GetSingleServerCommonConfigInfoRequest : Gardalor.ClientServer.ServerRequest
    {
    }
}
