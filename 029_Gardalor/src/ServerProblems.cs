namespace Gardalor
{
    /// <summary>A problem of the server that it reports to its clients (licence problems, the key's clock, a critical error).</summary>
    public enum ServerProblems
    {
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
        HaspTimeProblem,
        CriticalError
    }
}
