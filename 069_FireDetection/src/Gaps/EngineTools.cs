using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using NeuralInference;

// Gaps of 069: the neural module lookup and loading, the log, and a stand-in for the YOLOv5
// native invoker (no such module can be had here): it scores each tile by its share of
// flame-coloured pixels.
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

    public sealed class ModuleHandle
    {
        public ModuleHandle(Guid moduleId, string folder, bool useGpu)
        {
            ModuleId = moduleId;
            Folder = folder;
            UseGpu = useGpu;
        }

        public Guid ModuleId { get; }

        public string Folder { get; }

        public bool UseGpu { get; }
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

namespace MacroscopSDK
{
    using AnalyseTools.MacroscopSdkTools;

    /// <summary>
    /// Stand-in for the YOLOv5 fire network's native invoker: scores each tile (x, y, width,
    /// height in input pixels) by the share of its pixels that are flame-coloured, 0..1.
    /// </summary>
    public sealed class NativeDetector : IDisposable
    {
        public NativeDetector(ModuleHandle module)
        {
            Module = module;
            StatusCode = ModelInvokers.StatusCodes.Initialized;
        }

        public ModuleHandle Module { get; }

        public ModelInvokers.StatusCodes StatusCode { get; }

        public float[] Predict(byte[] jpeg, int[] tiles)
        {
            using (var stream = new MemoryStream(jpeg))
            using (var image = new Bitmap(stream))
            {
                var scores = new float[tiles.Length / 4];
                for (var t = 0; t < scores.Length; t++)
                {
                    int fire = 0, all = 0;
                    for (var y = tiles[t * 4 + 1]; y < Math.Min(image.Height, tiles[t * 4 + 1] + tiles[t * 4 + 3]); y++)
                    {
                        for (var x = tiles[t * 4]; x < Math.Min(image.Width, tiles[t * 4] + tiles[t * 4 + 2]); x++)
                        {
                            var c = image.GetPixel(x, y);
                            all++;
                            if (c.R > 180 && c.R > c.G && c.G > c.B)
                                fire++;
                        }
                    }
                    scores[t] = all == 0 ? 0 : (float)fire / all;
                }
                return scores;
            }
        }

        public void Dispose()
        {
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
