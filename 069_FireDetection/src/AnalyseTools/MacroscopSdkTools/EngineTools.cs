using System;
using System.Diagnostics;
using System.IO;
using NeuralInference;

// What 069's engine calls: the neural module lookup and loading, and the log. The YOLOv5 invoker the engine
// calls (MacroscopSDK.NativeDetector) and the module handle are the stand-in stubs/FireNetwork.
namespace AnalyseTools.Base
{
    public sealed class Logger
    {
        public static Logger Instance { get; } = new Logger();

        public void WriteInfo(string message) => Trace.WriteLine(message, "FireDetection");

        public void WriteWarning(string message) => Trace.WriteLine(message, "FireDetection warning");

        public void WriteException(Exception exception, string message) => Trace.WriteLine(message + ": " + exception, "FireDetection error");
    }
}

namespace AnalyseTools.MacroscopSdkTools
{
    public static class ModuleLocator
    {
        /// <summary>
        /// The installed module's folder, or null when it is not installed.
        /// </summary>
        public static string FindModuleDirectory(Guid moduleId) => FrameworkLocator.FindLibraryPath(moduleId);
    }

    public sealed class ModuleLoader
    {
        private readonly Guid _moduleId;
        private readonly bool _useGpu;

        public ModuleLoader(Guid moduleId, bool useGpu)
        {
            _moduleId = moduleId;
            _useGpu = useGpu;
        }

        public ModuleHandle Load()
        {
            var folder = ModuleLocator.FindModuleDirectory(_moduleId);
            if (folder == null || !Directory.Exists(folder))
                throw new DirectoryNotFoundException($"Module {_moduleId} is not installed");
            return new ModuleHandle(_moduleId, folder, _useGpu);
        }
    }
}

namespace SmokeFireDetector
{
}

namespace CommonTools
{
}

namespace SmokeFireDetector.Server.Utils
{
    public static class PathHelper
    {
        /// <summary>
        /// The file's path in the folder, creating the folder when it is missing.
        /// </summary>
        public static string Combine(string folder, string file)
        {
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, file);
        }
    }
}
