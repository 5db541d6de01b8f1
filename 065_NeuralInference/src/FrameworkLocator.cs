/*
 * Finds the neural network root directory on first use by asking LibraryLocator for each
 * framework's library in priority order, then records which framework succeeded. It also maps
 * known subfolder names under that root to network GUIDs. Discovery and the shared static fields
 * it fills are guarded by SyncRoot. A search failure is stored and rethrown by the directory
 * lookup, while IsAvailable and FindLibraryPath turn such failures into false or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AnalyseTools.Exceptions;
using AnalyseTools.NeuralNetworks;

namespace NeuralInference
{
    /// <summary>
    /// Contains NN envirenment methods.
    /// </summary>
    public static class FrameworkLocator
    {
        static FrameworkLocator()
        {
            // Two is only the starting capacity; the Common36 folder alone adds three entries.
            NetworkDirectories = new Dictionary<Guid, string>(2);
            SyncRoot = new object();
            // TensorRT is tried first; the first framework whose library is found becomes the
            // result of GetFramework.
            FrameworkPriority = new List<FrameworkType> { FrameworkType.TensorRT, FrameworkType.Tensorflow };
            FrameworkLibraries = new Dictionary<FrameworkType, string>
            {
                { FrameworkType.TensorRT, "libnvinfer" },
                { FrameworkType.Tensorflow, "libtensorflow" }
            };
        }

        public static FrameworkType GetFramework()
        {
            lock (SyncRoot)
            {
                // The default value zero means no search has set a framework yet.
                if (_framework == 0) DiscoverNetworks();

                return _framework;
            }
        }

        public static bool IsAvailable(Guid networkId)
        {
            try
            {
                // FindLibraryPath already returns null on these exceptions, so false usually means
                // the GUID has no folder or discovery failed.
                return FindLibraryPath(networkId) != null;
            }
            catch (NeuralNetworkLibraryLoadException)
            {
                return false;
            }
            catch (DirectoryNotFoundException)
            {
                return false;
            }
        }

        public static string FindLibraryPath(Guid networkId)
        {
            try
            {
                var path = default(string);
                // The lookup runs on the copy returned under the lock, so TryGetValue itself needs
                // no locking.
                return GetNetworkDirectories().TryGetValue(networkId, out path) ? path : null;
            }
            catch (NeuralNetworkLibraryLoadException)
            {
                return null;
            }
            catch (DirectoryNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets path to the folder containing neural networks.
        /// </summary>
        public static string GetRootPath()
        {
            // Read without taking SyncRoot; it stays null until FindRootPath succeeds.
            return _rootPath;
        }

        /// <summary>
        /// The last library-search error, or the "directory not found" error; cleared when a
        /// framework is found.
        /// </summary>
        private static Exception _searchException;

        private static FrameworkType _framework;

        private static string _rootPath;

        private static readonly object SyncRoot;

        private static readonly Dictionary<Guid, string> NetworkDirectories;

        private static readonly IReadOnlyDictionary<FrameworkType, string> FrameworkLibraries;

        private static readonly IReadOnlyList<FrameworkType> FrameworkPriority;

        private static Dictionary<Guid, string> GetNetworkDirectories()
        {
            lock (SyncRoot)
            {
                // An empty map triggers discovery again, so a root with no known subfolders is
                // rescanned on every call.
                if (NetworkDirectories.Count <= 0) DiscoverNetworks();

                // The stored exception instance is rethrown to every caller until a later search
                // clears it.
                if (_searchException != null) throw _searchException;

                // Return copy in order not to let other threads modify the collection
                return new Dictionary<Guid, string>(NetworkDirectories);
            }
        }

        private static void DiscoverNetworks()
        {
            // Neural networks directory not found
            if (!FindRootPath()) return;

            // Each subfolder name is compared exactly; unknown names are skipped.
            var list = Directory.GetDirectories(GetRootPath());

            // Map known network directory names to their guids
            foreach (var directory in list)
            {
                var name = Path.GetFileName(directory);

                switch (name)
                {
                    case "QueueCounter36":
                        NetworkDirectories.Add(Guid.Parse("35FC4843-AE5F-4954-8C38-B899224ED576"), directory);
                        break;
                    case "SafetyGear36":
                        NetworkDirectories.Add(Guid.Parse("AC4507D5-3F91-43B2-BD43-7832E7A984AD"), directory);
                        break;
                    case "FaceLight36":
                        NetworkDirectories.Add(Guid.Parse("74C3C7B3-21CC-440D-9AE4-8A041EADC240"), directory);
                        break;
                    case "FaceComplete36":
                        NetworkDirectories.Add(Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613"), directory);
                        break;
                    case "MaskDetection36":
                        NetworkDirectories.Add(Guid.Parse("2C3CA5DE-0BDA-41E5-AF97-8E226BA4E444"), directory);
                        break;
                    case "Common36":
                        // One Common36 folder serves three network GUIDs, all mapped to the same
                        // path.
                        NetworkDirectories.Add(Guid.Parse("8D265EBF-BE7A-4370-A131-4EDEB60E12C3"), directory);
                        NetworkDirectories.Add(Guid.Parse("11EA4B56-559B-4AB7-B8A7-80EB116BF56D"), directory);
                        NetworkDirectories.Add(Guid.Parse("86C4DA90-11F3-4EF6-9420-8EAEB1D565A0"), directory);
                        break;
                    case "FireSmoke36":
                        NetworkDirectories.Add(Guid.Parse("F41B3543-2738-4D8B-9FCE-E2399A7E9220"), directory);
                        break;
                }
            }
        }

        private static bool FindRootPath()
        {
            // Search for neural networks folder
            if (string.IsNullOrEmpty(GetRootPath()))
            {
                // [STATE] Search procedure not performed
                foreach (var framework in FrameworkPriority)
                {
                    var libraryName = FrameworkLibraries[framework];
                    try
                    {
                        // FindLibrary returns the folder holding the library, and that folder
                        // becomes the root. For example, if libnvinfer is missing but
                        // libtensorflow is found, the root is the Tensorflow folder and the
                        // framework is Tensorflow.
                        SetRootPath(LibraryLocator.FindLibrary(libraryName));
                        if (string.IsNullOrEmpty(GetRootPath()))
                            continue;

                        // Clears an error left by a framework tried earlier in the loop.
                        _searchException = null;
                        _framework = framework;
                        break;
                    }
                    catch (Exception e)
                    {
                        // Keeps the error and marks NotFound, then the loop goes on to the next
                        // framework.
                        _searchException = e;
                        _framework = FrameworkType.NotFound;
                    }
                }
            }

            // Once a root is set, later calls return true without searching again.
            if (!string.IsNullOrEmpty(GetRootPath())) return true;

            // A real library-search error is kept rather than replaced by this generic one.
            if (_searchException == null)
                _searchException = new DirectoryNotFoundException("Couldn't find directory with neural networks.");

            return false;
        }

        private static void SetRootPath(string path)
        {
            _rootPath = path;
        }
    }
}
