using System;
using System.Collections.Generic;

namespace Gardalor.ActiveDirectory
{
    [Serializable]

    public class UnionUser
    {
        // <gen>
        public Guid Id { get; set; }
        public string AccountName { get; set; }
        public object Group { get; set; }
        // </gen>
    }
}
