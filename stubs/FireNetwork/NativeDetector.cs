// Stand-in for the YOLOv5 fire network's native invoker that 069_FireDetection's engine calls (the
// vendor's module F41B3543 cannot be had): the module handle it is made from, and Predict, which
// scores each tile of the picture by its share of flame-coloured pixels (0..1) instead of running a
// network.
using System;
using System.Drawing;
using System.IO;

namespace AnalyseTools.MacroscopSdkTools
{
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
