using System;
using Gardalor;

namespace ServerCore
{
    /// <summary>
    /// Base of the requests of the binary client protocol: every request carries its caller's credentials.
    /// </summary>
    [Serializable]
    public class ServerRequest
    {
        public AuthInfo AuthInfo { get; set; }
    }
}
