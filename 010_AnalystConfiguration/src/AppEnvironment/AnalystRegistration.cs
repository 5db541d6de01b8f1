using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class AnalystRegistration
    {
        public Type AnalystType { get; set; }
    }
}
