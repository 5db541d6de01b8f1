using Gardalor.Config;

namespace App.Licensing;

/// <summary>
/// Gives access to the licence file information.
/// </summary>
public interface ILicenseSource : G4EFVDJVMq4VsLsUOiIq.ILicenseSource
{
    LicenceFileInfo GetLicense();
}

/// <summary>
/// Reports the edition held by the hardware key.
/// </summary>
public interface IEditionProvider : G4EFVDJVMq4VsLsUOiIq.ILicenseSource
{
    ProductEditions ProductEdition { get; }
}

public interface ILicenseParametersProvider : G4EFVDJVMq4VsLsUOiIq.ILicenseSource
{
    LicParams GetLicenseParameters();
}
