using System;
using AppServices;

namespace m7PtxAxH3O98Jrwsbct
{
	/// <summary>
	/// Logs an error of the agent with the place it happened.
	/// </summary>
	public static class ErrorReporter
	{
		public static void Report(Exception exception, string message)
		{
			Logger.LogException(exception, message);
		}
	}
}
