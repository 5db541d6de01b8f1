/*
 * Static logging front used across the plugin. Until SetLogger runs, or if it is given null, every
 * log call is silently dropped.
 */
using System;
using ShelfFullness.Sdk;

namespace ShelfFullness.Plugin
{
	public static class PluginLogger
	{
		private static ILogger _logger;

		public static void LogInfo(string message)
		{
			_logger?.Info(message);
		}

		public static void LogWarning(string message)
		{
			_logger?.Warning(message);
		}

		public static void LogError(
			Exception exception,
			string message)
		{
			_logger?.Error(exception, message);
		}

		public static void SetLogger(ILogger pluginLogger)
		{
			_logger = pluginLogger;
		}
	}
}
