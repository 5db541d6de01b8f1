using System;
using System.Collections.Generic;

namespace Gardalor.Archiving
{
    [Serializable]

    public class ArchiveServerInfo
    {
    }
}
