using System;

namespace AppServices
{
	public static class ApplicationControl
	{
		/// <summary>Ends the process with the exit code, after logging it.</summary>
		public static void Exit(int exitCode)
		{
			Logger.Info("Application exits with code " + exitCode);
			Environment.Exit(exitCode);
		}
	}
}
