using System;
using System.Collections.Generic;

namespace AnalystConfiguration
{
    public interface ICommonConfigController
    {
        event Action<Gardalor.ConfigProviding.CommonConfigChangingEventArgs> CommonConfigChanging;
    }
}
