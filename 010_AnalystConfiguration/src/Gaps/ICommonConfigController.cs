using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    public interface ICommonConfigController
    {
        // <gen>
        event Action<Gardalor.ConfigProviding.CommonConfigChangingEventArgs> CommonConfigChanging;
        // </gen>
    }
}
