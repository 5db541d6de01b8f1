using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ArchiveFrameResult
    {
        public bool? Offline { get; set; }
        public Frame Frame { get; set; }
    }
}
