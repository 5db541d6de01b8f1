using System;
using System.Collections.Generic;

namespace EventUtilities
{
    public interface IMobilePushDeviceRegistry
    {
    }
}
