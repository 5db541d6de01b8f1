using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    public interface IServersConfigReader
    {
    }
}
