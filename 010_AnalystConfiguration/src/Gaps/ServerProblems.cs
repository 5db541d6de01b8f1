using System;
using System.Collections.Generic;

namespace AppEnvironment
{
   public enum ServerProblems
    {
        // <gen>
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
