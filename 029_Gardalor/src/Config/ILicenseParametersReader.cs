namespace Gardalor.Config
{
	/// <summary>
	/// Reads the current licence: what it allows and which licence it is.
	/// </summary>
	public interface ILicenseParametersReader
	{
		LicParams LicenseParameters { get; }
		LicenseInformation LicenseInformation { get; }
	}
}
