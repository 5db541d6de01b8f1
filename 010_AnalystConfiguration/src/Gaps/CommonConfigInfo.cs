using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class CommonConfigInfo
    {
        public CommonConfigInfo()
        {
        }

        public CommonConfigInfo(object revId, object prevRevId, object timeStamp)
        {
            RevId = revId;
            PrevRevId = prevRevId;
            TimeStamp = timeStamp;
        }

        public object RevId { get; set; }
        public object PrevRevId { get; set; }
        public object TimeStamp { get; set; }

    }
}
