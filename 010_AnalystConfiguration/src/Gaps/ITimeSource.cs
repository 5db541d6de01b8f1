using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface ITimeSource
    {
        // <gen>
        void SetUtcTime(object averageDateTimeOfServer);
        // </gen>
    }
}
