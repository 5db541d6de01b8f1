using System;
using System.Collections.Generic;

namespace EventUtilities
{
    [Serializable]

    public class ConfigPatchBuilder
    {
        // <gen>
        public object Build(object readRequestBody, Gardalor.Config.CommonConfig _commonConfig) { throw new NotImplementedException(); }
        // </gen>
    }
}
