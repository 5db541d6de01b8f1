/*
 * Loads a face feature model from the shared library folder and reads the weights file "nn4"
 * through ModelFileLoader3. The framework picks a TensorRT or Tensorflow embedder behind
 * IVectorBatchProvider. Embed passes a batch of frames straight to it and returns its list of
 * vectors. Without the folder the wrapper reports NotFound and keeps no invoker.
 */
using System;
using System.Collections.Generic;

namespace NeuralInference
{
    /// <summary>
    /// C#-класс для обращения к SDK brirarel_neural_invokers 
    /// </summary>
    public class FeatureExtractor2 : IDisposable
    {
        /// <summary>
        /// Null when the folder is not found; Embed would then throw, so callers check Status
        /// first.
        /// </summary>
        private readonly IVectorBatchProvider invoker;
        private readonly bool isFound;

        ///<summary>
        ///Пытается загрузить модуль для вычисления признаков лиц.
        ///</summary>
        public FeatureExtractor2(ComputeDevice device)
        {
            var path = FrameworkLocator.FindLibraryPath(Guid.Parse("2C3CA5DE-0BDA-41E5-AF97-8E226BA4E444"));
            if (string.IsNullOrEmpty(path))
            {
                isFound = false;
                return;
            }
            isFound = true;

            var weights = ModelFileLoader3.LoadModelBytes(path, "nn4");

            switch (FrameworkLocator.GetFramework())
            {
                case AnalyseTools.NeuralNetworks.FrameworkType.TensorRT:
                    invoker = new TensorRtEmbedderInvoker(weights, device);
                    break;
                case AnalyseTools.NeuralNetworks.FrameworkType.Tensorflow:
                    invoker = new TensorflowEmbedderInvoker(weights, device.Name());
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(FrameworkLocator.GetFramework),
                        $"Unknown neural network framework: {FrameworkLocator.GetFramework()}");
            }
        }

        ///<summary>
        ///Получить статус загрузки библиотеки
        ///</summary>
        public ModelInvokers.StatusCodes Status
        {
            get
            {
                if (!isFound) return ModelInvokers.StatusCodes.NotFound;
                return invoker.Status();
            }
        }

        ///<summary>
        ///Освободить объект
        ///</summary>
        public void Dispose()
        {
            invoker?.Dispose();
        }

        ///<summary>
        ///Вычислить схожести лиц
        ///</summary>
        ///<param name="images">Список обрабатываемых кадров</param>
        ///<returns>Массивы схожести лиц</returns>
        public IReadOnlyList<float[]> Embed(List<Gardalor.Common.FrameData> images)
        {
            // The number of arrays and the length of each come entirely from the invoker; this
            // method does no reshaping.
            return invoker.ComputeEmbeddings(images);
        }
    }
}
