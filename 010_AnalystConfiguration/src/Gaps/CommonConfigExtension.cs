using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class CommonConfigExtension
    {
        // <gen>
        public static void CheckChannelBindingsInConfig(CommonConfig config) { throw new NotImplementedException(); }
        // </gen>
    }
}
