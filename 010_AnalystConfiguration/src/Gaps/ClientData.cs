using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ClientData
    {
        // <gen>
        public bool Id { get; set; }
        public string Host { get; set; }
        public string Login { get; set; }
        public object ClientInfo { get; set; }
        public Guid UserId { get; set; }
        // </gen>
    }
}
