using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public class LicenseCheckHelper
    {
        // <gen>
        public static object GetUsedLicParams(CommonConfig config, Guid id) { throw new NotImplementedException(); }
        // </gen>
    }
}
