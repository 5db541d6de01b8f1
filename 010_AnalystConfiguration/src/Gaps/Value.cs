using System;
using System.Collections.Generic;

namespace Gardalor.Scenario
{
    [Serializable]

    public class Value
    {
        // <gen>
        public dynamic GetRequestProcessor() { throw new NotImplementedException(); }
        // </gen>
    }
}
