using AnalystConfiguration;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ProcessorContext
    {
        public ArchiveSource GetArchiveSource() { throw new NotImplementedException(); }
    }
}
