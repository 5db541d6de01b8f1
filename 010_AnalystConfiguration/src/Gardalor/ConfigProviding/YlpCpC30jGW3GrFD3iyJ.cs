using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class YlpCpC30jGW3GrFD3iyJ
    {
    }
}
