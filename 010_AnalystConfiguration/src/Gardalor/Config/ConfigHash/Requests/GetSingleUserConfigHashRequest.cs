using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace Gardalor.Config.ConfigHash.Requests
{
    [Serializable]

    public class GetSingleUserConfigHashRequest : Gardalor.ClientServer.ServerRequest
    {
    }
}
