using System;
using System.Collections.Generic;

namespace ConfigStorage.Rest.Configure.Objects.DeviceManufacturers
{
    [Serializable]

    public class PtzPriorityLevel
    {
    }
}
