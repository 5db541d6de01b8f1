using System;
using System.Collections.Generic;

namespace AnalystConfiguration
{
    public interface ICommonConfigController
    {
        // <gen>
        event Action<Gardalor.ConfigProviding.CommonConfigChangingEventArgs> CommonConfigChanging;
        // </gen>
    }
}
