using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class AnalystRegistration
    {
        // <gen>
        public Type AnalystType { get; set; }
        // </gen>
    }
}
