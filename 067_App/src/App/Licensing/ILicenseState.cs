using Gardalor.Config;

namespace App.Licensing;

public interface ILicenseState : G4EFVDJVMq4VsLsUOiIq.ILicenseSource
{
    /// <summary>
    /// Both properties are settable, so this holds the current licence parameters and information.
    /// </summary>
    LicParams LicenseParameters { get; set; }
    LicenseInformation LicenseInformation { get; set; }
}
