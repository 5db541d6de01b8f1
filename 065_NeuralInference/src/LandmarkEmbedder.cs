/*
 * Uses the same library identifier as LandmarkDetector but reads "nn3" and routes frames through
 * the filter backends, which also receive an image scaler. ComputeEmbedding sends a whole batch
 * and gets back one float array. Status and Dispose delegate to the chosen backend, or Status
 * reports NotFound when the folder is missing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace NeuralInference
{
    /// <summary>
    /// C#-класс для обращения к SDK brirarel_neural_invokers 
    /// </summary>
    public class LandmarkEmbedder : IDisposable
    {
        /// <summary>
        /// Null when the folder is not found, so ComputeEmbedding must wait until Status is not
        /// NotFound.
        /// </summary>
        private readonly IVectorPredictor predictor;
        private readonly bool isFound;

        ///<summary>
        ///Пытается загрузить модуль для детекции целостности лица.
        ///</summary>
        public LandmarkEmbedder(ComputeDevice device, Gardalor.Common.IImageScaler imageSource)
        {
            var path = FrameworkLocator.FindLibraryPath(Guid.Parse("74C3C7B3-21CC-440D-9AE4-8A041EADC240"));
            if (string.IsNullOrEmpty(path))
            {
                isFound = false;
                return;
            }
            isFound = true;

            // This is the same file name as FaceMaskEstimator uses, but in a different folder
            // because the identifier differs.
            var weights = ModelFileLoader3.LoadModelBytes(path, "nn3");

            switch (FrameworkLocator.GetFramework())
            {
                case AnalyseTools.NeuralNetworks.FrameworkType.TensorRT:
                    predictor = new TensorRtFilterBackend(weights, imageSource, device);
                    break;

                case AnalyseTools.NeuralNetworks.FrameworkType.Tensorflow:
                    predictor = new TensorflowFilterBackend(weights, imageSource, device.Name());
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
        ///Вычислить прогнозы наличия целостности лица
        ///</summary>
        ///<param name="images">Список обрабатываемых кадров</param>
        ///<returns>Массив прогнозов</returns>
        public float[] ComputeEmbedding(List<Gardalor.Common.FrameData> images)
        {
            // All frames go to the backend in one call; the result is a single flat array, not one
            // array per frame.
            return predictor.ComputeVectors(images);
        }
    }
}
