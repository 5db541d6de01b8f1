using System;

namespace AppServices
{
	public static class OsVersionChecker
	{
		/// <summary>True for Windows.</summary>
		public static bool G2dcUtYy6C(OperatingSystem os)
		{
			return os.Platform == PlatformID.Win32NT || os.Platform == PlatformID.Win32Windows;
		}
	}
}
