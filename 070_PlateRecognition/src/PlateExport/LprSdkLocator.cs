/*
 * Finds the plate recognition SDK folders and maps each known library GUID to its folder. SdkPath
 * takes a directory from the PATH environment variable. The LibraryDirectories getter works under
 * a lock: it scans that directory's subfolders, stores the ones named Complete or Light under
 * fixed GUIDs, and hands out a copy of the map. FindSdkPath and HasSdkPath are the public entry
 * points and turn lookup failures into null or false. AppDataPath separately resolves a folder
 * under the host's application data directory and creates it if needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PlateRecognition;

namespace PlateExport
{
	public static class LprSdkLocator
	{
		/// <summary>
		/// Set when no SDK directory is found. Nothing here resets it, so once set every later read
		/// of LibraryDirectories rethrows it.
		/// </summary>
		private static Exception _directoryException;
		/// <summary>
		/// Lock object that guards the library map and the scan that fills it.
		/// </summary>
		private static readonly object Dispatcher = new object();
		private static string _startupDir;
		/// <summary>
		/// The empty string means AppDataPath has not been resolved yet.
		/// </summary>
		private static string _dir = string.Empty;
		/// <summary>
		/// Filled only by EnterEventDictionary; the capacity of 2 matches the two folder names it
		/// recognizes.
		/// </summary>
		private static readonly Dictionary<Guid, string> LibraryDirByStrongGuid = new Dictionary<Guid, string>(2);

		public static string AppDataPath
		{
			get
			{
				if (_dir != string.Empty) return _dir;

				// SdkServices.PathProvider must be assigned before the first read, or this line
				// fails.
				_dir = Path.Combine(SdkServices.PathProvider.GetAppDataDirectory(), "AutoVPRS");

				if (!Directory.Exists(_dir))
					Directory.CreateDirectory(_dir);

				return _dir;
			}
		}
		
		public static string SdkPath
		{
			get
			{
				// Null or empty means either not searched yet or nothing found, so the PATH search
				// runs again on each read until a match is stored.
				if (string.IsNullOrEmpty(_startupDir))
					SearchStartupDirectory();

				return _startupDir;
			}
		}

		private static Dictionary<Guid, string> LibraryDirectories
		{
			get
			{
				lock (Dispatcher)
				{
					// An empty map triggers the scan. If neither folder exists the map stays
					// empty, and the next read scans again.
					if (LibraryDirByStrongGuid.Count <= 0)
						EnterEventDictionary();

					if (_directoryException != null)
						throw _directoryException;

					// Returns a copy so that callers can use it outside the lock.
					return new Dictionary<Guid, string>(LibraryDirByStrongGuid);
				}
			}
		}

		/// <summary>
		/// True when a directory is mapped for the GUID; a lookup error counts as no path.
		/// </summary>
		public static bool HasSdkPath(Guid pluginId)
		{
			try
			{
				return FindSdkPath(pluginId) != null;
			}
			catch (CarException)
			{
				return false;
			}
			catch (DirectoryNotFoundException)
			{
				return false;
			}
		}

		public static string FindSdkPath(Guid pluginId)
		{
			try
			{
				// An unknown GUID yields null, and the stored DirectoryNotFoundException also ends
				// as null here.
				return LibraryDirectories.TryGetValue(pluginId, out var dir) ? dir : null;
			}
			catch (CarException)
			{
				return null;
			}
			catch (DirectoryNotFoundException)
			{
				return null;
			}
		}

		private static void SearchStartupDirectory()
		{
			try
			{
				var path = Environment.GetEnvironmentVariable("PATH") ?? "";

				// Splits on ';' first. If that gives a single entry, it splits on ':' instead.
				// Example: "/usr/bin:/opt/x" has no ';', so it becomes two entries.
				var restPath = path.Split(';');

				if (restPath.Length == 1)
					restPath = path.Split(':');

				// Each match overwrites _startupDir, so the last PATH entry that contains the
				// fixed marker substring wins.
				foreach (var dir in restPath.Where(dir => dir.Contains("MacroscopAuto")))
				{
					_startupDir = dir;
					SdkServices.Logger.TraceVerbose("Path: " + _startupDir);
				}
			}
			catch (Exception e)
			{
				SdkServices.Logger.TraceException(e, "Failed to find plate recognition directory.");
				_startupDir = string.Empty;
			}
		}

		private static void EnterEventDictionary()
		{
			if (string.IsNullOrEmpty(SdkPath))
				SearchStartupDirectory();

			// Stores the failure instead of throwing, so that LibraryDirectories can rethrow it
			// under the lock.
			if (string.IsNullOrEmpty(SdkPath))
			{
				_directoryException = new DirectoryNotFoundException("Couldn't find directory with LPR SDK");
				return;
			}

			var dirs = Directory.GetDirectories(SdkPath);

			// Only subfolders named exactly Complete or Light are mapped, to the two GUIDs that
			// SdkServices.EventSourceIds also lists; any other subfolder is ignored.
			foreach (var dir in dirs)
				switch (Path.GetFileName(dir))
				{
					//hardcoded strings for library's guid, because we need to get rid of some dependencies 
					case @"Complete":
						LibraryDirByStrongGuid.Add(Guid.Parse(@"B102C212-4E53-3BA0-83A3-E761274BCBA9"), dir);
						break;

					case @"Light":
						LibraryDirByStrongGuid.Add(Guid.Parse(@"5E779E1C-6AC9-4561-A004-1F4B11760B31"), dir);
						break;
				}
		}
	}
}
