using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace Gardalor.Util.TaskUtility
{
    [Serializable]

    public class ConfigValidator
    {
        // <gen>
        public System.Threading.Tasks.Task<bool> ValidateConfigAsync(CommonConfig config) { throw new NotImplementedException(); }
        // </gen>
    }
}
