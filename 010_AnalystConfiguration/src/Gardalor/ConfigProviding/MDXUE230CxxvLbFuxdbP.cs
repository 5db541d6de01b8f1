using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class MDXUE230CxxvLbFuxdbP
    {
    }
}
