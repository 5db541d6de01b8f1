using System;

namespace Gardalor.Config
{
	/// <summary>The platform edition the server runs as.</summary>
	public enum BrirarelEditions
	{
		Windows,
		Linux
	}

	/// <summary>
	/// What each platform edition of the server supports: network drive sharing and the updater
	/// (a Windows program) only on Windows; UPnP publishing on both.
	/// </summary>
	public static class BrirarelEditionCapabilities
	{
		public static BrirarelEditions GetCurrentServerEdition()
		{
			return Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX
				? BrirarelEditions.Linux
				: BrirarelEditions.Windows;
		}

		public static string GetEditionDescription(BrirarelEditions edition)
		{
			return edition == BrirarelEditions.Linux ? "Linux" : "Windows";
		}

		public static bool IsSupportNetworkSharing(BrirarelEditions edition)
		{
			return edition == BrirarelEditions.Windows;
		}

		public static bool IsSupportUpdate(BrirarelEditions edition)
		{
			return edition == BrirarelEditions.Windows;
		}

		public static bool IsSupportUpnp(BrirarelEditions edition)
		{
			return true;
		}
	}
}
