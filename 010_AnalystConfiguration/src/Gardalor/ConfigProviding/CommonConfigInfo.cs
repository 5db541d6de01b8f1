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

        public CommonConfigInfo(dynamic revId, dynamic prevRevId, dynamic timeStamp)
        {
            RevId = revId;
            PrevRevId = prevRevId;
            TimeStamp = timeStamp;
        }

        public dynamic RevId { get; set; }
        public dynamic PrevRevId { get; set; }
        public dynamic TimeStamp { get; set; }

    }
}
