/*
 * Wraps a vector-producing neural model whose folder is found by a fixed identifier and whose
 * backend is chosen by the framework FrameworkLocator reports. The constructor reads the "nn2"
 * weights through ModelFileLoader2 and builds a TensorRT or Tensorflow backend behind the shared
 * IVectorPredictor contract. Status, ComputeEmbedding and Dispose then delegate to that backend.
 * If the folder is missing, the object is still constructed, reports NotFound and holds no
 * backend.
 */
using System;
using System.Collections.Generic;

namespace NeuralInference
{
    /// <summary>
    /// C#-класс для обращения к SDK brirarel_neural_invokers 
    /// </summary>
    public class EmbeddingExtractor : IDisposable
    {
        /// <summary>
        /// Stays null when the folder is not found, so ComputeEmbedding would throw
        /// NullReferenceException; check Status before calling it.
        /// </summary>
        private readonly IVectorPredictor predictor;
        private readonly bool isFound;

        ///<summary>
        ///Пытается загрузить модуль для оценки полноты лица.
        ///</summary>
        public EmbeddingExtractor(ComputeDevice device, Gardalor.Common.IImageScaler imageSource)
        {
            // A null or empty path leaves the instance in the NotFound state instead of throwing.
            var path = FrameworkLocator.FindLibraryPath(Guid.Parse("2C3CA5DE-0BDA-41E5-AF97-8E226BA4E444"));
            if (string.IsNullOrEmpty(path))
            {
                isFound = false;
                return;
            }
            isFound = true;

            var weights = ModelFileLoader2.ReadModelBytes(path, "nn2");

            switch (FrameworkLocator.GetFramework())
            {
                case AnalyseTools.NeuralNetworks.FrameworkType.TensorRT:
                    predictor = new TensorRtFilterBackend(weights, imageSource, device);
                    break;
                case AnalyseTools.NeuralNetworks.FrameworkType.Tensorflow:
                    predictor = new TensorflowFilterBackend(weights, imageSource, device.Name());
                    break;
                default:
                    // GetFramework is called again for the message, so the unexpected value is
                    // reported as text.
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
                return predictor.Status();
            }
        }

        ///<summary>
        ///Освободить объект
        ///</summary>
        public void Dispose()
        {
            predictor?.Dispose();
        }

        ///<summary>
        ///Вычислить прогнозы полноты лица
        ///</summary>
        ///<param name="images">Список обрабатываемых кадров</param>
        ///<returns>Массив прогнозов</returns>
        public float[] ComputeEmbedding(List<Gardalor.Common.FrameData> images)
        {
            return predictor.ComputeVectors(images);
        }
    }
}
