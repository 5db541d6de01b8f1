/*
 * Wraps native models that score an image, embed it or detect objects in it, and shares each
 * loaded model among users by a string key. Each wrapper pins the frame's pixel bytes and passes a
 * header with width, height and bytes per pixel to a native call. It then checks the returned
 * handle pair, copies the result into managed memory and frees the native result and the pair.
 * OnInitialize in each wrapper runs one call on a blank test frame. SharedModelCache keeps one
 * instance per key with a reference count under a lock, starts initialization on a background task
 * and releases the model when the count reaches zero.
 */
namespace NeuralInference
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Обертка для модели детектора объектов
    /// </summary>
    internal abstract class DetectorModel : NativeModelBase
    {
        /// <summary>
        /// Size of the blank frame used for the warm-up call in OnInitialize.
        /// </summary>
        private readonly int testWidth;
        private readonly int testHeight;
        /// <summary>
        /// Defaults to one empty label, so any ClassId other than 0 throws unless a subclass fills
        /// it.
        /// </summary>
        protected string[] labels = { "" };

        protected DetectorModel(int modelType, byte[] model, string name, int testWidth, int testHeight)
            : base(modelType, model, name)
        {
            this.testWidth = testWidth;
            this.testHeight = testHeight;
        }

        /// <summary>
        /// Pixel bytes stay pinned only within the fixed block, and every native call that reads
        /// them happens inside it.
        /// </summary>
        public unsafe IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData image, float scaleX, float scaleY)
        {
            fixed (byte* data = image.GetPixelData())
            {
                var input = default(PatchOffset);
                input.Input.Width = image.GetWidth();
                input.Input.Height = image.GetHeight();
                input.Input.Data = data;
                // Bytes per pixel, e.g. 24 bits gives 3.
                input.Input.Length = image.GetBitsPerPixel() / 8;
                input.ScaleX = scaleX;
                input.ScaleY = scaleY;

                NativeHandlePair* result = NativeTfMethods.RunDetector(this.modelHandle, input);
                NativeTfMethods.CheckResult(result, "BoxDetector", true);
                // Boxes are converted to managed objects before the native result and pair are
                // freed, so the returned list holds no native pointers.
                var boxes = (BoxDetectionResult*)result->Handle;
                IReadOnlyList<Detection> detections = this.ConvertBoxes(boxes);
                NativeTfMethods.FreeBoxResult(boxes);
                NativeTfMethods.FreeHandlePair(result);
                return detections;
            }
        }

        /// <summary>
        /// Warm-up: one detection on a blank 24-bit frame of the test size with both scale factors
        /// 0; the result is discarded.
        /// </summary>
        protected override void OnInitialize()
        {
            var testImage = new Gardalor.Common.FrameData(this.testWidth, this.testHeight, DateTime.Now, 24, 0);
            this.Detect(testImage, 0f, 0f);
        }

        /// <summary>
        /// Hook for subclasses to adjust a box; the default returns it unchanged.
        /// </summary>
        internal virtual NormalizedRect AdjustBox(NormalizedRect rect)
        {
            return rect;
        }

        private unsafe IReadOnlyList<Detection> ConvertBoxes(BoxDetectionResult* result)
        {
            // A null result or a zero or negative count gives an empty list.
            if (result == null || result->Count <= 0)
            {
                return new List<Detection>();
            }

            var detections = new List<Detection>(result->Count);
            for (var i = 0; i < result->Count; i++)
            {
                DetectedBox box = result->Boxes[i];
                NormalizedRect rect = box.Rect;
                string label = this.labels[box.ClassId];
                rect = this.AdjustBox(rect);
                detections.Add(new Detection(rect.X, rect.Y, rect.Width, rect.Height, label, box.Score));
            }

            return detections;
        }
    }

    /// <summary>
    /// Обертка для модели, оценивающей изображение
    /// </summary>
    internal abstract partial class ScoringModel : NativeModelBase
    {
        private readonly int testWidth;
        private readonly int testHeight;

        protected ScoringModel(int modelType, byte[] model, string name, int testWidth, int testHeight)
            : base(modelType, model, name)
        {
            this.testWidth = testWidth;
            this.testHeight = testHeight;
        }

        public float Score(Gardalor.Common.FrameData image)
        {
            return this.ComputeScore(image);
        }

        /// <summary>
        /// One score for the picture: the first value of the model's output.
        /// </summary>
        private unsafe float ComputeScore(Gardalor.Common.FrameData image)
        {
            fixed (byte* data = image.GetPixelData())
            {
                var header = new PackedHeader
                {
                    Width = image.GetWidth(),
                    Height = image.GetHeight(),
                    Data = data,
                    Length = image.GetBitsPerPixel() / 8
                };
                NativeHandlePair* result = NativeTfMethods.Predict(this.modelHandle, header);
                NativeTfMethods.CheckResult(result, "ScoringModel", true);
                var vector = (FloatVectorResult*)result->Handle;
                // The value is copied out before the native vector is freed.
                float score = vector->Values[0];
                NativeTfMethods.FreeFloatVector(vector);
                NativeTfMethods.FreeHandlePair(result);
                return score;
            }
        }

        /// <summary>
        /// Warm-up on a blank 24-bit frame of the test size; the score is discarded.
        /// </summary>
        protected override void OnInitialize()
        {
            var testImage = new Gardalor.Common.FrameData(this.testWidth, this.testHeight, DateTime.Now, 24, 0);
            this.ComputeScore(testImage);
        }
    }

    /// <summary>
    /// Обертка для модели, вычисляющей вектор признаков изображения
    /// </summary>
    internal abstract class EmbeddingModel : NativeModelBase
    {
        private readonly int testWidth;
        private readonly int testHeight;

        protected EmbeddingModel(int modelType, byte[] model, string name, int testWidth, int testHeight)
            : base(modelType, model, name)
        {
            this.testWidth = testWidth;
            this.testHeight = testHeight;
        }

        public float[] Embed(Gardalor.Common.FrameData image)
        {
            return this.RunModel(image);
        }

        /// <summary>
        /// Warm-up on a blank 24-bit frame of the test size; the vector is discarded.
        /// </summary>
        protected override void OnInitialize()
        {
            var testImage = new Gardalor.Common.FrameData(this.testWidth, this.testHeight, DateTime.Now, 24, 0);
            this.RunModel(testImage);
        }

        private unsafe float[] RunModel(Gardalor.Common.FrameData image)
        {
            fixed (byte* data = image.GetPixelData())
            {
                var header = new PackedHeader
                {
                    Width = image.GetWidth(),
                    Height = image.GetHeight(),
                    Data = data,
                    Length = image.GetBitsPerPixel() / 8
                };
                NativeHandlePair* result = NativeTfMethods.RunVectorModel(this.modelHandle, header);
                NativeTfMethods.CheckResult(result, "ClassifierVectorModel", true);
                var vector = (FloatVectorResult*)result->Handle;
                // Copies all Length values into a managed array so the result stays valid after
                // the native vector is freed.
                var values = new float[vector->Length];
                for (var i = 0; i < values.Length; i++)
                {
                    values[i] = vector->Values[i];
                }

                NativeTfMethods.FreeFloatVector(vector);
                NativeTfMethods.FreeHandlePair(result);
                return values;
            }
        }
    }

    /// <summary>
    /// Обертки для моделей
    /// Каждая обертка это implicit singleton
    /// </summary>
    internal sealed class SharedModelCache<TModel> : IDisposable
        where TModel : NativeModelBase
    {
        /// <summary>
        /// One model per key; static fields belong to each closed TModel type, so caches of
        /// different model types never share entries.
        /// </summary>
        private static readonly Dictionary<string, TModel> Models;
        private static readonly Dictionary<string, int> RefCounts;
        private static readonly object Lock;
        private readonly string key;
        private readonly TModel model;

        static SharedModelCache()
        {
            Models = new Dictionary<string, TModel>();
            RefCounts = new Dictionary<string, int>();
            Lock = new object();
        }

        /// <summary>
        /// An existing key only raises the count and reuses the model, ignoring the detector bytes
        /// passed in.
        /// </summary>
        public SharedModelCache(byte[] detector, string key)
        {
            this.key = key;
            lock (Lock)
            {
                if (RefCounts.ContainsKey(key))
                {
                    RefCounts[key] = RefCounts[key] + 1;
                    this.model = Models[key];
                    return;
                }

                // New models are built through a TModel constructor taking (byte[], string).
                this.model = (TModel)Activator.CreateInstance(typeof(TModel), detector, key);
                // Initialize runs on a thread-pool task, so the constructor returns and the model
                // is shared without waiting for it to finish.
                Task.Run(new Action(this.InitializeModel));
                RefCounts[key] = 1;
                Models[key] = this.Model;
            }
        }

        public TModel Model => this.model;

        /// <summary>
        /// Only the call that brings the count to zero releases the model and removes both entries,
        /// so a later cache for that key builds a new model.
        /// </summary>
        public void Dispose()
        {
            lock (Lock)
            {
                var instancies = RefCounts[this.key] - 1;
                RefCounts[this.key] = instancies;
                if (instancies != 0)
                {
                    return;
                }

                this.Model.Release();
                Models.Remove(this.key);
                RefCounts.Remove(this.key);
            }
        }

        private void InitializeModel() { this.Model.Initialize(); }
    }
}
