namespace App.Licensing;

public interface ILicenseValidator : G4EFVDJVMq4VsLsUOiIq.ILicenseSource
{
    /// <summary>
    /// Reports whether the current licence passes validation.
    /// </summary>
    bool IsValid();
}
