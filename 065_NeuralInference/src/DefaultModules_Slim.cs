/*
 * Shares one native inference engine per device index among many pool instances and gives each
 * pool one execution context from a fixed set created with the engine. ModelPool keeps static
 * tables of engines, context lists and reference counts, all guarded by one lock. Statics belong
 * to each closed generic type, so ModelPool<A> and ModelPool<B> keep separate tables even for the
 * same device. The first pool for a device builds a NativeModel and spawns the contexts from its
 * handle, later pools only raise the count, and the last Dispose tears everything down. The
 * abstract context bases wrap a native context handle and turn native box and float-vector results
 * into managed lists.
 */
namespace NeuralInference
{
    using System;
    using System.Collections.Generic;

    using AnalyseTools.NeuralNetworks;

    /// <summary>
    /// Пул контекстов исполнения модели.
    /// Множество потоков могут создавать множество экземпляров этого класса
    /// внутри одного процесса. Общий доступ к модели обеспечивается потокобезопасным
    /// счетчиком ссылок
    /// </summary>
    internal sealed class ModelPool<T> : IDisposable
        where T : NativeModelBase2
    {
        /// <summary>
        /// Engine per device index; entries here are added and removed together with those in
        /// Modules and RefCounts, always under Lock.
        /// </summary>
        private static readonly Dictionary<int, NativeModel> Models;
        private static readonly Dictionary<int, List<T>> Modules;
        private static readonly Dictionary<int, int> RefCounts;
        private static readonly object Lock;
        /// <summary>
        /// Round-robin cursor for picking a context; every device of this T shares it, and it is
        /// reset to zero whenever a new device is loaded.
        /// </summary>
        private static int totalInvoked;
        /// <summary>
        /// Device index this pool registered under; Dispose uses it to find the count to decrement.
        /// </summary>
        private readonly int key;
        private readonly NativeModel modelInvoker;
        private readonly T module;

        static ModelPool()
        {
            Models = new Dictionary<int, NativeModel>();
            Modules = new Dictionary<int, List<T>>();
            RefCounts = new Dictionary<int, int>();
            Lock = new object();
            totalInvoked = 0;
        }

        public ModelPool(byte[] targetModel, int deviceIndex, int batchSize, int threads)
        {
            key = deviceIndex;
            lock (Lock)
            {
                // A later pool for an already loaded device reuses the existing engine and
                // contexts and ignores targetModel, batchSize and threads.
                if (RefCounts.ContainsKey(deviceIndex))
                {
                    RefCounts[deviceIndex] = RefCounts[deviceIndex] + 1;
                    modelInvoker = Models[deviceIndex];
                }
                else
                {
                    modelInvoker = new NativeModel(targetModel, deviceIndex);
                    RefCounts[deviceIndex] = 1;
                    Models[deviceIndex] = modelInvoker;
                    Modules[deviceIndex] = new List<T>(threads);
                    // Spawns threads contexts from the engine handle, each built through a T
                    // constructor taking (IntPtr, int, int); the index passed is the context's
                    // position in the list, and T must have such a constructor or Activator
                    // throws.
                    for (var index = 0; index < threads; ++index)
                    {
                        var module =
                            (T)Activator.CreateInstance(typeof(T), modelInvoker.Handle, batchSize, index);
                        Modules[deviceIndex].Add(module);
                    }

                    totalInvoked = 0;
                }

                // Picks a context by the shared cursor and advances the cursor modulo the list
                // size. Example with threads = 3 after a fresh load: pools created in turn get
                // contexts 0, 1, 2, then 0 again. threads must be at least one, since an empty
                // list makes the modulo divide by zero.
                var contexts = Modules[deviceIndex];
                module = contexts[totalInvoked % contexts.Count];
                totalInvoked = (totalInvoked + 1) % contexts.Count;
            }
        }

        /// <summary>
        /// The context is fixed for this pool's lifetime, and several pools can hold the same
        /// context.
        /// </summary>
        public T Context => module;

        /// <summary>
        /// Decrements the device's count; only the call that brings it to zero disposes every
        /// context, releases the engine and clears the three table entries, so a later pool for
        /// that device loads the model afresh.
        /// </summary>
        public void Dispose()
        {
            lock (Lock)
            {
                var instancies = RefCounts[key] - 1;
                RefCounts[key] = instancies;
                if (instancies != 0)
                {
                    return;
                }

                // Contexts, spawned from the engine handle, are disposed before the engine is
                // released, so none outlives the engine it came from.
                foreach (var m in Modules[key])
                {
                    m.Dispose();
                }

                Modules.Remove(key);
                modelInvoker.Release();
                Models.Remove(key);
                RefCounts.Remove(key);
            }
        }
    }

    /// <summary>
    /// Движок модели, загруженный из памяти
    /// </summary>
    internal class NativeModel
    {
        /// <summary>
        /// Native engine handle that contexts are spawned from; set once in the constructor.
        /// </summary>
        internal readonly IntPtr Handle;

        /// <summary>
        /// Builds the engine from model bytes held in memory; the byte array is pinned only while
        /// the native create call runs.
        /// </summary>
        internal unsafe NativeModel(byte[] model, int deviceIndex)
        {
            this.Status = ModelInvokers.StatusCodes.Initializing;
            try
            {
                fixed (byte* modelPtr = model)
                {
                    var config = new ModelConfig
                    {
                        DeviceIndex = model.Length,
                        ModelPath = modelPtr,
                        BatchSize = deviceIndex
                    };
                    this.Handle = NativeTrtMethods.TRTCreateEngine(config);
                }

                // XOR clears the Initializing bit set at the start, which is known to be on here,
                // and then Initialized is added.
                this.Status = this.Status ^ ModelInvokers.StatusCodes.Initializing;
                this.Status = this.Status | ModelInvokers.StatusCodes.Initialized;
            }
            catch (Exception)
            {
                // On any failure the status ends as InitializeFail and the exception is rethrown,
                // so no NativeModel is handed back.
                this.Status = this.Status ^ ModelInvokers.StatusCodes.Initializing;
                this.Status = this.Status | ModelInvokers.StatusCodes.InitializeFail;
                throw;
            }
        }

        public ModelInvokers.StatusCodes Status { get; private set; }

        internal void Release()
        {
            NativeTrtMethods.DisposeTRTEngine(this.Handle);
        }
    }

    /// <summary>
    /// Контекст исполнения модели
    /// </summary>
    internal abstract class NativeModelBase2 : IDisposable
    {
        /// <summary>
        /// Native context handle, released by Dispose.
        /// </summary>
        protected IntPtr NativeHandle;
        protected readonly int Threads;

        /// <summary>
        /// Spawns a native context of the given model type from the engine handle, passing the
        /// batch size and the context's position in its pool.
        /// </summary>
        internal NativeModelBase2(ModelType modelType, IntPtr engine, int batchSize, int index)
        {
            this.NativeHandle = NativeTrtMethods.TRTSpawnContext((int)modelType, engine, batchSize, index);
            this.Threads = batchSize;
        }

        public void Dispose()
        {
            NativeTrtMethods.DisposeTRTContext(this.NativeHandle);
        }
    }

    internal abstract partial class DetectorBase : NativeModelBase2
    {
        /// <summary>
        /// Defaults to a single empty label, so ClassId 0 maps to an empty string and any other
        /// class id throws unless a subclass fills this array.
        /// </summary>
        protected string[] labels = { "" };

        internal DetectorBase(ModelType modelType, IntPtr engine, int batchSize, int index)
            : base(modelType, engine, batchSize, index)
        {
        }

        /// <summary>
        /// Hook for subclasses to change a box before it is returned; the default keeps it
        /// unchanged.
        /// </summary>
        protected virtual NormalizedRect AdjustBox(NormalizedRect rect)
        {
            return rect;
        }

        /// <summary>
        /// Turns the native result into managed Detection objects, one per box in order; a zero or
        /// negative Count gives an empty list.
        /// </summary>
        private unsafe IReadOnlyList<Detection> ConvertBoxes(BoxDetectionResult result)
        {
            if (result.Count <= 0)
            {
                return new List<Detection>();
            }

            var detections = new List<Detection>(result.Count);
            for (var i = 0; i < result.Count; i++)
            {
                DetectedBox box = result.Boxes[i];
                NormalizedRect rect = box.Rect;
                rect = this.AdjustBox(rect);
                string label = this.labels[box.ClassId];
                detections.Add(new Detection(rect.X, rect.Y, rect.Width, rect.Height, label, box.Score));
            }

            return detections;
        }
    }

    internal abstract partial class ChunkedOutputModel : NativeModelBase2
    {
        internal ChunkedOutputModel(ModelType modelType, IntPtr engine, int batchSize, int index)
            : base(modelType, engine, batchSize, index)
        {
        }

        /// <summary>
        /// Cuts the flat output into count equal chunks of Length / count floats, copying each from
        /// native memory. Integer division drops any remainder: Length 10 with count 3 gives three
        /// chunks of 3 floats covering values 0 to 8, and value 9 is not copied. count must be
        /// non-zero.
        /// </summary>
        protected virtual unsafe List<float[]> SplitOutput(FloatVectorResult* output, int count)
        {
            int chunkLength = output->Length / count;
            int chunkBytes = output->Length / count * sizeof(float);
            var chunks = new List<float[]>();
            for (var i = 0; i < count; i++)
            {
                var chunk = new float[chunkLength];
                int offset = i * chunkLength;
                fixed (float* target = chunk)
                {
                    // Source and destination sizes are both chunkBytes, so each copy fills the new
                    // array exactly.
                    Buffer.MemoryCopy(&output->Values[offset], target, chunkBytes, chunkBytes);
                }

                chunks.Add(chunk);
            }

            return chunks;
        }
    }

    internal abstract partial class SplitOutputModel : NativeModelBase2
    {
        internal SplitOutputModel(ModelType modelType, IntPtr engine, int batchSize, int index)
            : base(modelType, engine, batchSize, index)
        {
        }

        /// <summary>
        /// Same equal-chunk split as ChunkedOutputModel.SplitOutput, kept as a private static
        /// member of this class.
        /// </summary>
        private static unsafe List<float[]> SplitOutput(FloatVectorResult* output, int count)
        {
            int chunkLength = output->Length / count;
            int chunkBytes = output->Length / count * sizeof(float);
            var chunks = new List<float[]>();
            for (var i = 0; i < count; i++)
            {
                var chunk = new float[chunkLength];
                int offset = i * chunkLength;
                fixed (float* target = chunk)
                {
                    Buffer.MemoryCopy(&output->Values[offset], target, chunkBytes, chunkBytes);
                }

                chunks.Add(chunk);
            }

            return chunks;
        }
    }
}
