using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    public interface IHostInfoProvider
    {
        Gardalor.ClientServer.PlatformInformation GetPlatformInformation();
        Gardalor.ClientServer.PlatformInformation CreatePlatformInformation();
    }
}
