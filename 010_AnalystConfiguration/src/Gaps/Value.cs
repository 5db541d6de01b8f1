using System;
using System.Collections.Generic;

namespace Gardalor.Scenario
{
    [Serializable]

    public class Value
    {
        // <gen>
        public object GetRequestProcessor() { throw new NotImplementedException(); }
        // </gen>
    }
}
