using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    public interface IHostInfoProvider
    {
        // <gen>
        object GetPlatformInformation();
        object CreatePlatformInformation();
        // </gen>
    }
}
