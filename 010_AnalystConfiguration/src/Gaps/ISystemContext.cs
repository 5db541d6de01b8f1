using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface ISystemContext
    {
        // <gen>
        Gardalor.Config.LicParams GetLicenseParameters();
        SystemSettings GetSettings();
        // </gen>
    }

    /// <summary>Server-wide settings the REST layer reads.</summary>
    public class SystemSettings
    {
        public bool IsRestConfigurationDisabled { get; set; }
    }
}
