using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface ISystemContext
    {
        Gardalor.Config.LicParams GetLicenseParameters();
        SystemSettings GetSettings();
    }

    /// <summary>Server-wide settings the REST layer reads.</summary>
    public class SystemSettings
    {
        public bool IsRestConfigurationDisabled { get; set; }
    }

    /// <summary>
    /// The server's licence as the REST layer reads it: the licence parameters of the server's licence
    /// reader; REST configuration is off while no licence could be read.
    /// </summary>
    public class SystemContext : ISystemContext
    {
        private readonly Gardalor.Config.ILicenseParametersReader _licenseReader;

        public SystemContext(Gardalor.Config.ILicenseParametersReader licenseReader)
        {
            _licenseReader = licenseReader;
        }

        public Gardalor.Config.LicParams GetLicenseParameters() => _licenseReader?.LicenseParameters ?? new Gardalor.Config.LicParams();

        public SystemSettings GetSettings() => new SystemSettings { IsRestConfigurationDisabled = _licenseReader?.LicenseParameters == null };
    }
}
