using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ClientData
    {
        // <gen>
        public Guid Id { get; set; }
        public string Host { get; set; }
        public string Login { get; set; }
        public dynamic ClientInfo { get; set; }
        public Guid UserId { get; set; }
        // </gen>
    }
}
