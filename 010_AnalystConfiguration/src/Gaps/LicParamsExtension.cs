using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class LicParamsExtension
    {
        // <gen>
        public static dynamic GetDisabledFeaturesInfo(dynamic licParams) { throw new NotImplementedException(); }
        // </gen>
    }
}
