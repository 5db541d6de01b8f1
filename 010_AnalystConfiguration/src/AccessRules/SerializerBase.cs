using System;
using System.Collections.Generic;

namespace AccessRules
{
    [Serializable]

    public class SerializerBase
    {
    }
}
