using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ARk372eYo1h
    {
        // <gen>
        public Guid Id { get; set; }
        // </gen>
    }
}
