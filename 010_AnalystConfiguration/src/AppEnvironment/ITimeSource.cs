using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface ITimeSource
    {
        void SetUtcTime(dynamic averageDateTimeOfServer);
    }
}
