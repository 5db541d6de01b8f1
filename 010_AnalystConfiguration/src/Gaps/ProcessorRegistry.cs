using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ProcessorRegistry
    {
        // <gen>
        public static IEnumerable<RequestProcessor<InfoChannelRequest>> GetActiveChannelRequestWorkers() { throw new NotImplementedException(); }
        public static object GetAllSessions() { throw new NotImplementedException(); }
        // </gen>
    }
}
