using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.ConfigWriter
{
    [Serializable]

    public class ChangeUserPasswordRequest : Gardalor.ClientServer.CommandRequest
    {
        public AuthInfo OldAuthInfo { get; set; }
        public string NewPassword { get; set; }
    }
}
