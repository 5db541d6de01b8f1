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

        public UserInitiator(object userGuid, object userExternalSystemId, object empty, int arg3, object userExternalDisplayName)
        {
            UserGuid = userGuid;
            UserExternalSystemId = userExternalSystemId;
            Empty = empty;
            Arg3 = arg3;
            UserExternalDisplayName = userExternalDisplayName;
        }

        public object UserGuid { get; set; }
        public object UserExternalSystemId { get; set; }
        public object Empty { get; set; }
        public int Arg3 { get; set; }
        public object UserExternalDisplayName { get; set; }

    }
}
