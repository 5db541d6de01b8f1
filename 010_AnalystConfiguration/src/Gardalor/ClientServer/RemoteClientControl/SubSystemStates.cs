using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]

    public class SubSystemStates
    {
        public bool ClientServerOverload { get; set; }
        public bool AnalyseSystemOverload { get; set; }
        public bool ArchiveOverload { get; set; }
    }
}
