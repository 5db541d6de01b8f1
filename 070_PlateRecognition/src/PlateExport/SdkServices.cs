/*
 * Static service slots that the host assigns before use, plus the two source GUIDs the SDK folders
 * map to.
 */
using System;
using System.Collections.Generic;
using Markers;

namespace PlateExport
{
	public static class SdkServices
	{
		public static IPathProvider PathProvider;

		public static ILogSink Logger;

		public static ILogSink FallbackLogger;

		/// <summary>
		/// Builds a new list on every read, so a caller's changes never reach other callers.
		/// </summary>
		public static List<Guid> EventSourceIds => new List<Guid>
		{
			new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9"),
			new Guid("5E779E1C-6AC9-4561-A004-1F4B11760B31")
		};
	}
}
