using System;
using System.Collections.Generic;

namespace Gardalor.Monitoring
{
    [Serializable]

    public class ChannelsBindingsDictionary
    {
    }
}
