/*
 * Runs a single-frame landmark model found under a different library identifier, with weights read
 * from "nn1" through ModelFileLoader3. The framework picks LandmarkHost for TensorRT or
 * LandmarkModelHost for Tensorflow, and both implement ISingleFloatArrayInvoker. ComputeLandmarks
 * returns that invoker's float array for one frame. A missing folder means NotFound and no
 * invoker.
 */
using System;

namespace NeuralInference
{
    /// <summary>
    /// C#-класс для обращения к SDK brirarel_neural_invokers 
    /// </summary>
    public class LandmarkDetector : IDisposable
    {
        /// <summary>
        /// Null when the folder is missing; ComputeLandmarks would then throw.
        /// </summary>
        private readonly ISingleFloatArrayInvoker invoker;
        private readonly bool isFound;

        ///<summary>
        ///Пытается загрузить модуль для детекции целостности лица.
        ///</summary>
        public LandmarkDetector(ComputeDevice device)
        {
            var path = FrameworkLocator.FindLibraryPath(Guid.Parse("74C3C7B3-21CC-440D-9AE4-8A041EADC240"));
            if (string.IsNullOrEmpty(path))
            {
                isFound = false;
                return;
            }
            isFound = true;

            var weights = ModelFileLoader3.LoadModelBytes(path, "nn1");

            switch (FrameworkLocator.GetFramework())
            {
                case AnalyseTools.NeuralNetworks.FrameworkType.TensorRT:
                    // The TensorRT host takes the device object, while the Tensorflow host below
                    // takes only its name.
                    invoker = new LandmarkHost(weights, device);
                    break;

                case AnalyseTools.NeuralNetworks.FrameworkType.Tensorflow:
                    invoker = new LandmarkModelHost(weights, device.Name());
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
        ///Вычислить прогнозы наличия целостности лица
        ///</summary>
        ///<param name="image">Обрабатываемый кадр</param>
        ///<returns>Массив прогнозов</returns>
        public float[] ComputeLandmarks(Gardalor.Common.FrameData image)
        {
            // One frame per call; on TensorRT, LandmarkHost wraps it in a one-item batch and
            // returns the first result.
            return invoker.InferEmbedding(image);
        }
    }
}
