using System;
using System.Collections.Generic;

namespace ConfigSerializer
{
    [Serializable]

    public class Deserialize
    {
    }
}
