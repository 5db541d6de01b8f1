using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface IRequestProcessor
    {
        // <gen>
        void SetParameters(object requestProcessorParams);
        // </gen>
    }
}
