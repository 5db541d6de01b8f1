using Gardalor.Config;
using Gardalor.Config.XmlSerialization;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    /// <summary>
    /// The server's licence as the config layer reads it: the licence parameters of the server's
    /// licence reader, and the options they switch (monitoring).
    /// </summary>
    [Serializable]

    public class AppSettings
    {
        private readonly ILicenseParametersReader _licenseReader;

        public AppSettings(ILicenseParametersReader licenseReader)
        {
            if (licenseReader == null)
                throw new ArgumentNullException(nameof(licenseReader));
            _licenseReader = licenseReader;
        }

        public LicParams GetLicenseInfo() => GetLicParams();
        public Settings GetSettings() => new Settings { IsMonitoringDisabled = GetLicParams().IsMonitoringDisabled };
        public GeneralProjectOptions GetGeneralProjectOptions() => new GeneralProjectOptions { IsMonitoringDisabled = GetLicParams().IsMonitoringDisabled };
        public LicParams GetConfig() { return GetLicParams(); }
        /// <summary>A licence that cannot be read allows nothing: a new LicParams.</summary>
        public LicParams GetLicParams() => _licenseReader.LicenseParameters ?? new LicParams();
    }
}
