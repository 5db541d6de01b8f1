using System;
using System.Collections.Generic;

namespace AnalystConfiguration
{
    public interface IMultiServerConfigReader
    {
    }
}
