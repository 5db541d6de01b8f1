/*
 * Runs a Tensorflow patch model on exactly nine 512×512 frames of three bytes per pixel plus a
 * list of rectangles. It packs the pixels and rectangles into pinned native structures, calls the
 * native detector and copies the returned float vector into a managed array. OnInitialize makes
 * one warm-up run when the model loads, using nine blank frames and 225 rectangles of 64×64 at the
 * origin.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace NeuralInference
{
    /// <summary>
    /// Инвертер для tensorflow
    /// </summary>
    internal class RegionScorerNative : NativeModelBase
    {
        /// <summary>
        /// Конструктор инвертера
        /// </summary>
        public RegionScorerNative(byte[] graphDefBinary, string prefix)
            : base(26, graphDefBinary, prefix)
        {
        }

        /// <summary>
        /// Выполняется при загрузке модуля в память
        /// </summary>
        protected override void OnInitialize()
        {
            List<Gardalor.Common.FrameData> images = new List<Gardalor.Common.FrameData>() { };

            // There are nine frames because RunPatches rejects any other count; with fewer, the
            // warm-up would silently return null.
            for (int i = 0; i < 9; i++)
            {
                var frame = new Gardalor.Common.FrameData(512, 512, System.DateTime.Now, 24, 0);
                images.Add(frame);
            }

            List<Rectangle> rois = new List<Rectangle>() { };
            for (int i = 0; i < 225; i++)
            {
                var r = new Rectangle(0, 0, 64, 64);
                rois.Add(r);
            }

            // The result is discarded; the call only exercises the native path once during
            // loading.
            RunPatches(images, rois);
        }

        /// <summary>
        /// Функция предсказаний логитов для батча изображений
        /// </summary>
        /// <param name="images">Пакет изображений, фиксированного размера, который подаётся в нейронную сеть.
        /// На данной инверторе это 9
        /// </param>
        /// <param name="rois">Области интереса на кадрах</param>
        /// <returns>Массив прогнозов</returns>
        public unsafe float[] RunPatches(List<Gardalor.Common.FrameData> images, List<Rectangle> rois)
        {
            // A wrong frame count returns null instead of throwing, so callers must handle a null
            // array.
            if (images.Count != 9) return null;

            // Each frame takes 512*512*3 = 786,432 bytes, so nine frames need 7,077,888. BlockCopy
            // throws ArgumentException if a frame's pixel data is shorter than this, and drops any
            // bytes beyond it.
            var msize = 512 * 512 * 3;
            var src = new byte[images.Count * msize];
            for (int i = 0; i < images.Count; i++)
            {
                System.Buffer.BlockCopy(images[i].GetPixelData(), 0, src, i * msize, msize);               
            }

            // Both arrays are pinned so the native call sees fixed addresses; the pointers stored
            // in header and buffer are valid only inside this block.
            fixed (byte* c1 = src)
            fixed (NormalizedRect* c2 = ToNativeRects(rois))
            {
                // Version carries the frame count, which is 9 here, and Length is 3, matching the
                // three bytes per pixel used in msize.
                var header = new WrappedHeader()
                {
                    Header = new PackedHeader()
                    {
                        Width = 512,
                        Height = 512,
                        Data = c1,
                        Length = 3
                    },

                    Version = images.Count
                };

                var buffer = new PatchDetectionBuffer()
                {
                    Data = c2,
                    Count = rois.Count,
                };

                // CheckResult runs before result->Handle is read, so a failed call is handled
                // there before any dereference.
                var result = NativeTfMethods.RunPatchDetector(modelHandle, header, buffer);
                NativeTfMethods.CheckResult(result, "FD", true);
                var resultData = (FloatVectorResult*)result->Handle;

                // Values are copied into managed memory before FreeResult releases the native
                // vector; reading resultData after that would touch freed memory.
                var logits = new float[resultData->Length];
                for (var i = 0; i < logits.Length; i++)
                {
                    logits[i] = resultData->Values[i];
                }

                NativeTfMethods.FreeResult(resultData);
                
                return logits; 
            }
        }

        /// <summary>
        /// Copies each Rectangle's X, Y, Width and Height unchanged, so pixel coordinates pass
        /// through without scaling; the warm-up rectangle (0,0,64,64) stays (0,0,64,64).
        /// </summary>
        static NormalizedRect[] ToNativeRects(IReadOnlyList<Rectangle> rois)
        {
            var rects = new NormalizedRect[rois.Count];
            for (var i = 0; i < rois.Count; ++i)
            {
                var roi = rois[i];
                var tmpRoi = new NormalizedRect()
                {
                    X = roi.X,
                    Y = roi.Y,
                    Width = roi.Width,
                    Height = roi.Height
                };
                rects[i] = tmpRoi;
            }
            return rects;
        }
    }
}
