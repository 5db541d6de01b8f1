using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class GetStorageUrlRequest : Gardalor.ClientServer.ServerRequest
    {
    }
}
