extern alias app067;
using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public partial class LicenseCheckHelper
    {
        /// <summary>What the config uses on the server: the licence's counting (067 LicenseLimiter).</summary>
        public static LicParams GetUsedLicParams(CommonConfig config, Guid id) => app067::App.Licensing.LicenseLimiter.GetUsedLicParams(config, id);
    }
}
