using System;
using System.Collections.Generic;

namespace AppEnvironment
{
   public enum ServerProblems
    {
        // <gen>
        /// <summary>No problem (the server works).</summary>
        None,
        NoAnalyticsLicense,
        LicenseIsExpired,
        LicenseInstalledForAnotherMotherboard,
        NoLicense,
        LicenseChannelsCountExceeded,
        NoNvrLicense,
        LicenseChannelsCountExceededByProject,
        LicenseChannelsCountExceededByCurrentDvr,
        LicenseUpdatesExpired,
        StandaloneLicenseForAnotherMotherboard,
        // </gen>
    }
}
