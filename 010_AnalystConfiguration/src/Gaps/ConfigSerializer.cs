using Gardalor.ClientServer;
using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ConfigSerializer
    {
        // <gen>
        public static ServerRequest RequestConverter { get; set; }
        public static byte[] Serialize(CommonConfig config) { throw new NotImplementedException(); }
        public static object Deserialize(byte[] _xmlCommonConfig) { throw new NotImplementedException(); }
        public static Gardalor.Config.CommonConfig ekt3a4Oif8T(byte[] hashBytes) { throw new NotImplementedException(); }
        // </gen>
    }
}
