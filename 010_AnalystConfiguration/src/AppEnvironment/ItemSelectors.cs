using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ItemSelectors
    {
        public static dynamic Strict(List<Guid> channelsList) { throw new NotImplementedException(); }
    }
}
