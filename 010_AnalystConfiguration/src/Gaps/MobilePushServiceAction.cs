using System;
using System.Collections.Generic;

namespace Gardalor.Action_
{
    [Serializable]

    public class MobilePushServiceAction
    {
        // <gen>
        public List<object> UsersList { get; set; }
        public string TextToSend { get; set; }
        public void AddUserByName(object userName) { throw new NotImplementedException(); }
        // </gen>
    }
}
