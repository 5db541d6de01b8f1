using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class GetStorageIdRequest : Gardalor.ClientServer.ServerRequest
    {
    }
}
