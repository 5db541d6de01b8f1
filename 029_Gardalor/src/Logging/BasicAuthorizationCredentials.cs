using System;

namespace Logging
{
    /// <summary>A login and password sent as HTTP Basic authorisation (the archive service's credentials).</summary>
    [Serializable]
    public class BasicAuthorizationCredentials
    {
        public string Login { get; set; }
        public string Password { get; set; }
    }
}
