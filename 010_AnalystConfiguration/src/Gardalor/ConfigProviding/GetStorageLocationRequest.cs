using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class GetStorageLocationRequest : Gardalor.ClientServer.ServerRequest
    {
    }
}
