using System;
using System.IO;
using System.Reflection;

namespace AppServices
{
	/// <summary>
	/// Facts about the running application.
	/// </summary>
	public static class AppInfo
	{
		public static bool IsServer;

		public static bool IsGatewayUnsupported;

		/// <summary>
		/// The file name of the entry assembly without extension (the host's own name when there is
		/// none).
		/// </summary>
		public static string GetApplicationName()
		{
			var entry = Assembly.GetEntryAssembly();
			return entry != null ? Path.GetFileNameWithoutExtension(entry.Location) : AppDomain.CurrentDomain.FriendlyName;
		}

		public static string GetAppDirectory()
		{
			return AppDomain.CurrentDomain.BaseDirectory;
		}
	}
}
