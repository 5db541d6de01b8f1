using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    public interface ICommonConfigController
    {
        // <gen>
        event EventHandler CommonConfigChanging;
        // </gen>
    }
}
