using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class LicParamsExtension
    {
        // <gen>
        public static object GetDisabledFeaturesInfo(object licParams) { throw new NotImplementedException(); }
        // </gen>
    }
}
