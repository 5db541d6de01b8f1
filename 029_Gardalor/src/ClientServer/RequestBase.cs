using System;

namespace AppEnvironment
{
    /// <summary>Base of every request of the client protocol: whether it is to be passed on to another server.</summary>
    [Serializable]
    public class RequestBase
    {
        public bool IsProxy { get; set; }
    }
}
