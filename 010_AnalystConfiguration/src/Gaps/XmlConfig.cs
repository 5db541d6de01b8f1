using System;
using System.Collections.Generic;

namespace Gardalor.Config.XmlSerialization
{
    [Serializable]

    public class XmlConfig
    {
    }
}
