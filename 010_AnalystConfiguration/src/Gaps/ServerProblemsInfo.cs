using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]

    public class ServerProblemsInfo
    {
        // <gen>
        public object NoConfigSynchronization { get; set; }
        public ArchiveErrors ArchiveErrors { get; set; }
        public bool SubSystemsOverload { get; set; }
        public bool LicenseProblem { get; set; }
        public object ReservedModeActivated { get; set; }
        // </gen>
    }
}
