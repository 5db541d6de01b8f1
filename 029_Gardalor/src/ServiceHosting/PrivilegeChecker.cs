using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace ServiceHosting
{
	public static class PrivilegeChecker
	{
		[DllImport("libc")]
		private static extern uint geteuid();

		/// <summary>
		/// True for a member of the Administrators group on Windows, for root elsewhere.
		/// </summary>
		public static bool IsAdministrator()
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				using (var identity = WindowsIdentity.GetCurrent())
					return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
			}
			return geteuid() == 0;
		}
	}
}
