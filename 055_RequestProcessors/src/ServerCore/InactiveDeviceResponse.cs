using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ServerCore
{
    /// <summary>The mobile push service's answer to "inactive devices": the tokens of the devices it no longer reaches.</summary>
    [XmlRoot("InactiveDevices")]
    public class InactiveDeviceResponse
    {
        [XmlElement("Token")]
        public List<string> Tokens { get; set; } = new List<string>();

        public IEnumerable<string> GetAllTokens() => Tokens;
    }
}
