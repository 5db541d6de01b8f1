using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    [Serializable]

    public class AnalyzeMapperContext
    {
    }
}
