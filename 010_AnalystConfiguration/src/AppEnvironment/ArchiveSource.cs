using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ArchiveSource
    {
        public dynamic QueryEvents(EventQuery eventQuery) { throw new NotImplementedException(); }
    }
}
