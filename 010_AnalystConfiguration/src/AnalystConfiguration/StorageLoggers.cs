/*
 * Holds six named loggers, created once when the class is first used, and hands them out through
 * static accessors. The helper methods write an exception under a message: errors go to the error
 * logger and warnings to the main logger.
 */
using AccessRules;
using AppEnvironment;
using System;

namespace AnalystConfiguration
{
	internal static class StorageLoggers
	{
		public static Logger MainLogger()
		{
			return StorageLoggers.mainLogger;
		}

		public static Logger ConfigLogger()
		{
			return StorageLoggers.configLogger;
		}

		public static Logger BackupLogger()
		{
			return StorageLoggers.backupLogger;
		}

		public static Logger BackupConfigLogger()
		{
			return StorageLoggers.backupConfigLogger;
		}

		public static Logger ServerLogger()
		{
			return StorageLoggers.serverLogger;
		}

		public static Logger ErrorLogger()
		{
			return StorageLoggers.errorLogger;
		}

		public static void LogError(Exception exception, string message)
		{
			// The message comes first, then the exception's text after a CRLF; e.g. message "Load
			// failed" gives "Load failed", a line break, then exception.ToString().
			ErrorLogger().Error(string.Format("{0}\r\n{1}", message, exception));
		}

		/// <summary>
		/// Both aliases log at error level exactly as LogError does.
		/// </summary>
		public static void LogException(Exception exception, string message) => LogError(exception, message);
		public static void ExceptionInfo(Exception exception, string message) => LogError(exception, message);
		/// <summary>
		/// Unlike the other helpers, this writes to the main logger at warning level, not the error
		/// logger.
		/// </summary>
		public static void Warning(Exception exception, string message) => MainLogger().Warning(string.Format("{0}\r\n{1}", message, exception));

		private static readonly Logger mainLogger = ErrorLog.GetLogger("ConfigStorage");

		private static readonly Logger configLogger = ErrorLog.GetLogger("ConfigStorage_config");

		private static readonly Logger backupLogger = ErrorLog.GetLogger("ConfigStorage_Backup");

		private static readonly Logger backupConfigLogger = ErrorLog.GetLogger("ConfigStorage_Backup_config");

		private static readonly Logger serverLogger = ErrorLog.GetLogger("ConfigStorage_Server");

		private static readonly Logger errorLogger = ErrorLog.GetLogger("ConfigStorage_Error");
	}
}
