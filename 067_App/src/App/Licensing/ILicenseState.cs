/*
 * Exposes mutable license parameters and license information as one shared license state.
 */
using Gardalor.Config;

namespace App.Licensing;

public interface ILicenseState : PluginContracts.ILicenseSource
{
    LicParams LicenseParameters { get; set; }
    LicenseInformation LicenseInformation { get; set; }
}
