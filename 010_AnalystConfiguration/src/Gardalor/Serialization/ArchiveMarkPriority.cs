using System;
using System.Collections.Generic;

namespace Gardalor.Serialization
{
    [Serializable]

    public class ArchiveMarkPriority
    {
    }
}
