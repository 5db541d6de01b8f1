using System;
using System.Collections.Generic;

namespace EventUtilities
{
    [Serializable]

    public class ArchiveSettingsHandlerBase
    {
    }
}
