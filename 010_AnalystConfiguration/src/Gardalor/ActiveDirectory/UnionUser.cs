using System;
using System.Collections.Generic;

namespace Gardalor.ActiveDirectory
{
    [Serializable]

    public class UnionUser : Gardalor.Config.User
    {
        public Guid Id { get; set; }
        public string AccountName { get; set; }
        public dynamic Group { get; set; }
    }
}
