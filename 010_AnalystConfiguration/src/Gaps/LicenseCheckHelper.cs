using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public partial class LicenseCheckHelper
    {
        // <gen>
        public static dynamic GetUsedLicParams(CommonConfig config, Guid id) { throw new NotImplementedException(); }
        // </gen>
    }
}
