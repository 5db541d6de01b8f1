using Gardalor.Util.TaskUtility;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ConfigStores
    {
        // <gen>
        public IPortRecordStore GetPortRecordStore() { throw new NotImplementedException(); }
        public IServerConfigStore GetServerConfigStore() { throw new NotImplementedException(); }
        // </gen>
    }
}
