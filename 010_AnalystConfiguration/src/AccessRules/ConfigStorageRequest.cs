using System;
using System.Collections.Generic;

namespace AccessRules
{
    [Serializable]

    public class ConfigStorageRequest : Gardalor.ClientServer.ServerRequest
    {
    }
}
