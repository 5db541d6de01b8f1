using System;
using System.Collections.Generic;

namespace AccessRules
{
    [Serializable]

    public class ScenarioActionRegistry
    {
        // <gen>
        public static void GetInstance() { throw new NotImplementedException(); }
        // </gen>
    }
}
