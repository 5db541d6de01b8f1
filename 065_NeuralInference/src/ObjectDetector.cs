/*
 * Loads a face detection model from the shared library folder, with weights "nn1" read through
 * ModelFileLoader2. The framework picks ObjectDetector3 for TensorRT or a Tensorflow detector,
 * both behind IRegionDetector. DetectObjects forwards a frame and a score threshold to it. A
 * missing folder gives NotFound and no detector.
 */
using System;
using System.Collections.Generic;

namespace NeuralInference
{
    /// <summary>
    /// C#-класс для обращения к SDK brirarel_neural_invokers 
    /// </summary>
    public class ObjectDetector : IDisposable
    {
        /// <summary>
        /// Null when the folder is not found; DetectObjects would then throw.
        /// </summary>
        private readonly IRegionDetector detector;
        private readonly bool isFound;

        ///<summary>
        ///Пытается загрузить модуль для детекции лиц.
        ///</summary>
        public ObjectDetector(ComputeDevice device)
        {
            string path = FrameworkLocator.FindLibraryPath(Guid.Parse("2C3CA5DE-0BDA-41E5-AF97-8E226BA4E444"));
            if (string.IsNullOrEmpty(path))
            {
                isFound = false;
                return;
            }
            isFound = true;

            // This file sits in the same folder as EmbeddingExtractor's "nn2" and is read through
            // the same ModelFileLoader2 decryptor, not ModelFileLoader3.
            var weights = ModelFileLoader2.ReadModelBytes(path, "nn1");

            switch (FrameworkLocator.GetFramework())
            {
                case AnalyseTools.NeuralNetworks.FrameworkType.TensorRT:
                    detector = new ObjectDetector3(weights, device);
                    break;
                case AnalyseTools.NeuralNetworks.FrameworkType.Tensorflow:
                    detector = new TensorflowDetectorBackend(weights, device.Name());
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
                return detector.Status();
            }
        }

        ///<summary>
        ///Освободить объект
        ///</summary>
        public void Dispose()
        {
            detector?.Dispose();
        }

        ///<summary>
        ///Вычислить прогнозы лиц
        ///</summary>
        ///<param name="frame">Обрабатываемый кадр</param>
        ///<param name="threshold">Вес скора для фильтрации кадра</param>
        ///<returns>Массив прогнозов</returns>
        public IEnumerable<DetectionTypes.DetectionBox> DetectObjects(Gardalor.Common.FrameData frame, float threshold)
        {
            // The threshold goes through unchanged; all filtering is done inside the backend.
            return detector.FindRegions(frame, threshold);
        }
    }
}
