/*
 * Declares a license source that answers whether the current license is valid.
 */
namespace App.Licensing;

public interface ILicenseValidator : PluginContracts.ILicenseSource
{
    bool IsValid();
}
