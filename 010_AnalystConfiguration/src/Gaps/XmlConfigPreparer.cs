using System;
using System.Collections.Generic;

namespace Gardalor.Config.XmlSerialization
{
    [Serializable]

    public class XmlConfigPreparer
    {
        // <gen>
        public static XmlConfig CreateXmlConfig(CommonConfig commonConfig, User user, dynamic licenseProvider) { throw new NotImplementedException(); }
        // </gen>
    }
}
