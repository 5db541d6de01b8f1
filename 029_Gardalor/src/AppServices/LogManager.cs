using Abstractions;

namespace AppServices
{
	public static class LogManager
	{
		/// <summary>
		/// The main log of the process.
		/// </summary>
		public static ComponentLogger GetLogger()
		{
			return Logger.GetMainLogger();
		}
	}
}
