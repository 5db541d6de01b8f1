using System.IO;

namespace AppServices
{
	/// <summary>
	/// Where the server keeps its files. Everything lies under the data directory, which is the
	/// application directory unless DataDirectory is set.
	/// </summary>
	public static class ServerPaths
	{
		private static string _dataDirectory;

		public static string DataDirectory
		{
			get { return _dataDirectory ?? AppInfo.GetAppDirectory(); }
			set { _dataDirectory = value; }
		}

		public static string GetLogDirectory()
		{
			return Path.Combine(DataDirectory, "Logs");
		}
	}
}
