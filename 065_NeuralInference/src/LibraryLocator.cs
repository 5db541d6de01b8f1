using System;
using System.Collections.Generic;
using System.IO;
using AnalyseTools.Exceptions;

namespace NeuralInference
{
    /// <summary>
    /// Represents a tool to search for third party libraries needed for the current platform.
    /// </summary>
    internal static class LibraryLocator
    {
        static LibraryLocator()
        {
            // Per-process cache of library name to directory; only successful lookups are stored,
            // so failures are retried on each call.
            Cache = new Dictionary<string, string>();

            // We will load any file with something that looks like a dll or .so extension.
            // For instance, opencv_core411.dll will be found with the "dll" extension, while something like
            // "libsomething.so.1" will be loaded by extension "so".
            Extensions = new[] { "dll", "so" };
        }

        /// <summary>
        /// Gets path to the directory with libs for given loaders library.
        /// </summary>
        /// <param name="libraryName">Name of the loaders library.</param>
        public static string FindLibrary(string libraryName)
        {
            var directory = default(string);
            if (Cache.TryGetValue(libraryName, out directory)) return directory;

            try
            {
                // Split PATH var into individual directories
                var pathVariable = Environment.GetEnvironmentVariable("PATH") ?? "";
                // Windows separates PATH entries with ';'; a single resulting entry is taken to
                // mean a ':'-separated POSIX PATH.
                var directories = pathVariable.Split(';');
                if (directories.Length == 1)
                {
                    // This is a POSIX OS (Linux, MacOS), the separator is ':' instead of ';'
                    directories = pathVariable.Split(':');
                }

                // Get the loaders of the given library
                var libraryPath = string.Empty;

                // Find path to loaders in path lib directories
                foreach (var candidate in directories)
                {
                    // Guess path to this file
                    var basePath = Path.Combine(candidate, libraryName);

                    // Only directories whose path contains "NeuralNetworks" are accepted, so a
                    // matching file anywhere else on PATH is ignored.
                    foreach (var extension in Extensions)
                        // Check if such file exists
                        if (File.Exists($"{basePath}.{extension}") && candidate.Contains("NeuralNetworks"))
                        {
                            libraryPath = Path.Combine(candidate, $"{libraryName}.{extension}");
                            directory = candidate;
                            // Leaves the extension loop only; the directory check below ends the
                            // directory loop.
                            break;
                        }

                    if (!string.IsNullOrEmpty(directory))
                    {
                        Cache[libraryName] = directory;
                        break;
                    }
                }

                if (string.IsNullOrEmpty(libraryPath))
                    throw new FileNotFoundException(
                        "Couldn't find library! Path var = " + pathVariable, libraryName);
            }
            catch (Exception exception)
            {
                // Wraps every failure, including the not-found case above, so callers need catch
                // only this type.
                throw new NeuralNetworkLibraryLoadException(
                    "Exception during " + libraryName + " search", exception);
            }

            return directory;
        }

        private static readonly string[] Extensions;

        private static readonly Dictionary<string, string> Cache;
    }
}
