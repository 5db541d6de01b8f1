using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface ITimeSource
    {
        // <gen>
        void SetUtcTime(dynamic averageDateTimeOfServer);
        // </gen>
    }
}
