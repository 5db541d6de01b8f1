using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ServerIdProvider
    {
        // <gen>
        public IRequestProcessor CreateProcessor<T>(T request, IRequestProcessorParams parameters) { throw new NotImplementedException(); }
        public IRequestProcessor CreateDirectProcessor<T>(T request) { throw new NotImplementedException(); }
        // </gen>
    }
}
