using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.Videowall
{
    [Serializable]

    public class VideowallConfig
    {
        public VideowallConfig()
        {
        }

        public VideowallConfig(object @int, object arg1, DateTime minValue, object arg3)
        {
            Int = @int;
            Arg1 = arg1;
            MinValue = minValue;
            Arg3 = arg3;
        }

        public object Int { get; set; }
        public object Arg1 { get; set; }
        public DateTime MinValue { get; set; }
        public object Arg3 { get; set; }

        // <gen>
        public object VideowallGridType { get; set; }
        // </gen>
    }
}
