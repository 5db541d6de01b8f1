using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.SaveableEvents.UserActions
{
    [Serializable]

    public class UserInitiator
    {
        public UserInitiator()
        {
        }

        public UserInitiator(dynamic userGuid, dynamic userExternalSystemId, dynamic empty, int arg3, dynamic userExternalDisplayName)
        {
            UserGuid = userGuid;
            UserExternalSystemId = userExternalSystemId;
            Empty = empty;
            Arg3 = arg3;
            UserExternalDisplayName = userExternalDisplayName;
        }

        public dynamic UserGuid { get; set; }
        public dynamic UserExternalSystemId { get; set; }
        public dynamic Empty { get; set; }
        public int Arg3 { get; set; }
        public dynamic UserExternalDisplayName { get; set; }

    }
}
