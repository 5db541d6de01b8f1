/*
 * Wraps ModelPool contexts in small runners that fix how inputs are batched for each kind of
 * model. Each runner creates one pool in its constructor, forwards every call to that pool's
 * single context, and disposes the pool in Dispose, so the shared engine is released only when its
 * last pool goes.
 */
namespace NeuralInference
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Вычисляет embedding для каждого изображения отдельно
    /// </summary>
    internal class SequenceEmbedder<TModel> : IDisposable
        where TModel : ChunkedOutputModel
    {
        private readonly ModelPool<TModel> pool;

        public SequenceEmbedder(byte[] model, ComputeDevice device)
        {
            // Integrated devices get four contexts and others one; the batch size is 1 because
            // images are sent one at a time.
            int threads = device.IsIntegrated() ? 4 : 1;
            this.pool = new ModelPool<TModel>(model, device.Index(), 1, threads);
        }

        /// <summary>
        /// Runs the model once per image in list order and keeps only the first vector of each
        /// result, giving one embedding per input image; an empty list gives an empty result.
        /// </summary>
        public IReadOnlyList<float[]> EmbedBatch(List<Gardalor.Common.FrameData> images)
        {
            var embeddings = new List<float[]>(images.Count);
            foreach (var image in images)
            {
                float[] embedding = this.pool.Context.EmbedImages(new List<Gardalor.Common.FrameData> { image }).First();
                embeddings.Add(embedding);
            }

            return embeddings;
        }

        public void Dispose()
        {
            this.pool.Dispose();
        }
    }

    /// <summary>
    /// Вычисляет один embedding для последовательности изображений заданной длины
    /// </summary>
    internal class FixedLengthEmbedder<TModel> : IDisposable
        where TModel : ChunkedOutputModel
    {
        private readonly int sequenceLength;
        private readonly ModelPool<TModel> pool;

        public FixedLengthEmbedder(byte[] model, int deviceIndex, int sequenceLength)
        {
            this.sequenceLength = sequenceLength;
            // The batch size equals the sequence length so the whole sequence goes in one call,
            // and only one context is created.
            this.pool = new ModelPool<TModel>(model, deviceIndex, sequenceLength, 1);
        }

        public float[] Embed(List<Gardalor.Common.FrameData> images)
        {
            // The model is built for exactly sequenceLength images, so any other count is rejected
            // before the native call.
            if (images.Count != this.sequenceLength)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(images),
                    string.Format("Expected sequence of length {0} (got {1})", this.sequenceLength, images.Count));
            }

            // Only the first vector of the result is returned: one embedding for the whole
            // sequence.
            return this.pool.Context.EmbedImages(images).First();
        }

        public void Dispose()
        {
            this.pool.Dispose();
        }
    }

    /// <summary>
    /// Изображение с коэффициентами масштабирования
    /// </summary>
    internal class ScaledImageInput
    {
        public ScaledImageInput(Gardalor.Common.FrameData image, float scaleX, float scaleY)
        {
            this.Image = image;
            this.ScaleX = scaleX;
            this.ScaleY = scaleY;
        }

        public Gardalor.Common.FrameData Image { get; }

        public float ScaleX { get; }

        public float ScaleY { get; }
    }

    /// <summary>
    /// Преобразует векторы при помощи нейронной сети
    /// </summary>
    internal class VectorEmbedder<TModel> : IDisposable
        where TModel : SplitOutputModel
    {
        private readonly ModelPool<TModel> pool;

        public VectorEmbedder(byte[] model, int deviceIndex)
        {
            // Four contexts with batch size 1 when the device is newly loaded.
            this.pool = new ModelPool<TModel>(model, deviceIndex, 1, 4);
        }

        /// <summary>
        /// Transforms each vector separately in order and takes the first output of each, giving
        /// one result per input vector.
        /// </summary>
        public IEnumerable<float[]> EmbedVectors(List<float[]> vectors)
        {
            var embeddings = new List<float[]>(vectors.Count);
            foreach (var vector in vectors)
            {
                float[] embedding = this.pool.Context.TransformVectors(new List<float[]> { vector }).First();
                embeddings.Add(embedding);
            }

            return embeddings;
        }

        public void Dispose()
        {
            this.pool.Dispose();
        }
    }

    /// <summary>
    /// Запускает детектор объектов на изображении
    /// </summary>
    internal class DetectionRunner<TModel> : IDisposable
        where TModel : DetectorBase
    {
        private readonly ModelPool<TModel> pool;

        public DetectionRunner(byte[] model, int deviceIndex, int threads)
        {
            this.pool = new ModelPool<TModel>(model, deviceIndex, 1, threads);
        }

        /// <summary>
        /// Packs the image with its scale factors into a one-element batch and returns the
        /// detections of that single entry.
        /// </summary>
        public IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData image, float scaleX, float scaleY)
        {
            var input = new ScaledImageInput(image, scaleX, scaleY);
            return this.pool.Context.DetectBatch(new List<ScaledImageInput> { input }).First();
        }

        public void Dispose()
        {
            this.pool.Dispose();
        }
    }
}
