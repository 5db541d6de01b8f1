extern alias rp055;
using System;
using System.Collections.Generic;

namespace Gardalor.Config.XmlSerialization
{
    /// <summary>The caller's view of the config that /configex writes: 055's XML configuration (the fullest copy), under its XML name.</summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("Configuration")]
    public class XmlConfig : rp055::Gardalor.ClientServer.RawProcessors.XmlConfig
    {
    }
}
