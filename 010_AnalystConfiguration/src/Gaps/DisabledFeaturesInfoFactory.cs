using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class DisabledFeaturesInfoFactory
    {
        // <gen>
        public static void CreateMultiserverInfo(object videowallConfigStore) { throw new NotImplementedException(); }
        // </gen>
    }
}
