using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class LicParamsExtension
    {
        /// <summary>The features a server's licence switches off (none known for a server without licence parameters).</summary>
        public static dynamic GetDisabledFeaturesInfo(dynamic licParams)
        {
            var parameters = licParams as Gardalor.Config.LicParams;
            return new
            {
                IsVideoWallDisabled = parameters != null && parameters.IsVideoWallDisabled,
                IsJuniorAdminDisabled = parameters != null && parameters.IsJuniorAdminDisabled,
                IsMonitoringDisabled = parameters != null && parameters.IsMonitoringDisabled,
            };
        }
    }
}
