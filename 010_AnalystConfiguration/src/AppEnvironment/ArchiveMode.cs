using System;
using System.Collections.Generic;

namespace AppEnvironment
{
   public enum ArchiveMode
    {
        Sync,
    }
}
