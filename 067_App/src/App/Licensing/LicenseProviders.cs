/*
 * Declares three narrow license sources: one returns the license file details, one the product
 * edition, and one the license parameters.
 */
using Gardalor.Config;

namespace App.Licensing;

public interface ILicenseSource : PluginContracts.ILicenseSource
{
    LicenceFileInfo GetLicense();
}

public interface IEditionProvider : PluginContracts.ILicenseSource
{
    ProductEditions ProductEdition { get; }
}

public interface ILicenseParametersProvider : PluginContracts.ILicenseSource
{
    LicParams GetLicenseParameters();
}
