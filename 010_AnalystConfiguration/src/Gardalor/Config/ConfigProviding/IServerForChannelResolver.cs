using System;
using System.Collections.Generic;

namespace Gardalor.Config.ConfigProviding
{
    public interface IServerForChannelResolver
    {
    }
}
