using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.ConfigWriter
{
    [Serializable]

    public class DeactivateStorageRequest : Gardalor.ClientServer.CommandRequest
    {
    }
}
