using System;
using System.Collections.Generic;
using System.IO;
using Abstractions;

namespace AppServices
{
	/// <summary>
	/// Process log. Every line goes to standard output and to the main log file; a component
	/// added with AddFileLogger also gets its own file. Files are written under LogDirectory
	/// (ServerPaths' log directory unless set).
	/// </summary>
	public static class Logger
	{
		public const string MainLoggerName = "Application";

		private static readonly object Sync = new object();
		private static readonly Dictionary<string, ComponentLogger> Loggers = new Dictionary<string, ComponentLogger>();
		private static readonly Dictionary<string, string> FileLoggers = new Dictionary<string, string>();
		private static string _logDirectory;

		/// <summary>
		/// Called once a critical error is logged; the server sets it to release and restart.
		/// </summary>
		public static Action OnCriticalError;

		public static bool DebugEnabled;

		public static string LogDirectory
		{
			get { return _logDirectory ?? ServerPaths.GetLogDirectory(); }
			set { _logDirectory = value; }
		}

		public static ComponentLogger GetLogger(string name)
		{
			lock (Sync)
			{
				if (!Loggers.TryGetValue(name, out var logger))
					Loggers[name] = logger = new ComponentLogger(name);
				return logger;
			}
		}

		public static ComponentLogger GetMainLogger()
		{
			return GetLogger(MainLoggerName);
		}

		public static bool IsDebugEnabled()
		{
			return DebugEnabled;
		}

		/// <summary>
		/// Gives the named component its own log file, name.log, besides the main log. Lines keep
		/// the main log's layout; the pattern is not applied.
		/// </summary>
		public static void AddFileLogger(string name, string pattern)
		{
			lock (Sync)
			{
				if (!FileLoggers.ContainsKey(name))
					FileLoggers[name] = pattern;
			}
		}

		public static void Info(string message)
		{
			Write(MainLoggerName, "INFO", message, null);
		}

		public static void LogError(string message)
		{
			Write(MainLoggerName, "ERROR", message, null);
		}

		public static void Error(Exception exception, string message)
		{
			Write(MainLoggerName, "ERROR", message, exception);
		}

		public static void LogException(Exception exception, string message)
		{
			Write(MainLoggerName, "ERROR", message, exception);
		}

		/// <summary>
		/// Logs the error and calls OnCriticalError.
		/// </summary>
		public static void LogCritical(Exception exception, string message)
		{
			Write(MainLoggerName, "FATAL", message, exception);
			OnCriticalError?.Invoke();
		}

		internal static void Write(string component, string level, string message, Exception exception)
		{
			var line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " [" + component + "] " + message;
			if (exception != null)
				line += Environment.NewLine + exception;
			lock (Sync)
			{
				Console.WriteLine(line);
				try
				{
					var directory = LogDirectory;
					Directory.CreateDirectory(directory);
					File.AppendAllText(Path.Combine(directory, AppInfo.GetApplicationName() + ".log"), line + Environment.NewLine);
					if (FileLoggers.ContainsKey(component))
						File.AppendAllText(Path.Combine(directory, component + ".log"), line + Environment.NewLine);
				}
				catch (Exception)
				{
					// The console line is written; a log file that cannot be written is skipped.
				}
			}
		}
	}
}
