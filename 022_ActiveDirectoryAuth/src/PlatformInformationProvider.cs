using Gardalor.Config;
using Gardalor.PlatformDependent.PlatformInfo;
using System;

namespace ActiveDirectoryAuth
{
	/// <summary>
	/// Contains the platform information</summary>
	public class PlatformInformationProvider: m7PtxAxH3O98Jrwsbct.IPlatformInformationProvider
	{
		/// <summary>
		/// The PlatformInformation object initializer</summary>
		public PlatformInformationProvider()
		{
			var operatingSystem = PlatformOperatingSystem.Linux;
			var disabledFeatures = GetPlatformDisabledFeatures();
			var osVersion = Environment.OSVersion.Version;

			_platformInfo = new PlatformInformation(operatingSystem, disabledFeatures, osVersion);
		}

		/// <summary>Platform information.</summary>
		public PlatformInformation PlatformInformation => _platformInfo;

		/// <summary>
		/// Returns the set of disabled features on the platform</summary>
		/// <returns>Disabled features on the platform.</returns>
		private PlatformDisabledFeatures GetPlatformDisabledFeatures()
		{
			// These features are always reported as disabled on Linux, whatever hardware is
			// present.
			return (PlatformDisabledFeatures)(PlatformDisabledFeatures.CasperSdk |
											  PlatformDisabledFeatures.JpegSdk |
											  PlatformDisabledFeatures.PowerOn |
											  PlatformDisabledFeatures.Bin2ImgSdk |
											  PlatformDisabledFeatures.Deinterlace);
		}

		/// <summary>Platform information.</summary>
		private readonly PlatformInformation _platformInfo;
	}
}
