using System;
using Abstractions;

namespace Imaging
{
	/// <summary>
	/// The gateway's log: lines go to the host's log (AppServices.Logger), the main log unless a
	/// named channel is asked for.
	/// </summary>
	internal static class Log
	{
		public static LogChannel GetMainLogger()
		{
			return new LogChannel(AppServices.Logger.GetMainLogger());
		}

		public static LogChannel GetLogger(string name)
		{
			return new LogChannel(AppServices.Logger.GetLogger(name));
		}

		public static bool IsDebugEnabled()
		{
			return AppServices.Logger.IsDebugEnabled();
		}

		public static void Write(string message)
		{
			AppServices.Logger.Info(message);
		}

		public static void Info(string message)
		{
			AppServices.Logger.Info(message);
		}

		public static void WriteInfo(string message)
		{
			AppServices.Logger.Info(message);
		}

		/// <summary>A highlighted line on the console; in the log an ordinary one.</summary>
		public static void ColorMessage(string message)
		{
			AppServices.Logger.Info(message);
		}

		public static void Warning(string message)
		{
			AppServices.Logger.GetMainLogger().Warn(message);
		}

		public static void WriteWarning(string message)
		{
			AppServices.Logger.GetMainLogger().Warn(message);
		}

		public static void Error(string message)
		{
			AppServices.Logger.LogError(message);
		}

		public static void Error(Exception exception, string message)
		{
			AppServices.Logger.Error(exception, message);
		}

		public static void WriteException(Exception exception, string message)
		{
			AppServices.Logger.LogException(exception, message);
		}

		public static void GardalorException(Exception exception, string message)
		{
			AppServices.Logger.LogException(exception, message);
		}
	}

	/// <summary>
	/// One named log of the gateway.
	/// </summary>
	internal class LogChannel : Frames2.ILogger
	{
		private readonly ComponentLogger _logger;

		public LogChannel(ComponentLogger logger)
		{
			_logger = logger;
		}

		public void Write(string message)
		{
			_logger.Info(message);
		}

		public void Info(string message)
		{
			_logger.Info(message);
		}

		public void Error(Exception exception, string message)
		{
			_logger.Error(exception, message);
		}
	}
}

namespace Frames2
{
	using System;

	internal interface ILogger
	{
		void Info(string message);
		void Error(Exception exception, string message);
	}
}
