/*
 * Loads a mask classification model from the same library folder several other wrappers use and
 * reads the weights file "nn3" through ModelFileLoader3. The active framework picks a TensorRT or
 * Tensorflow invoker behind IIntBatchInvoker. EstimateMasks turns that invoker's class predictions
 * into FaceMaskCoverage values. A missing folder gives a NotFound status and no invoker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AnalyseTools.NeuralNetworks.Invokers.FaceComplete.Mask;

namespace NeuralInference
{
    /// <summary>
    /// C#-класс для обращения к SDK brirarel_neural_invokers 
    /// </summary>
    public class FaceMaskEstimator : IDisposable
    {
        /// <summary>
        /// Null when the folder is missing; EstimateMasks must only be called after Status reports
        /// something other than NotFound.
        /// </summary>
        private readonly IIntBatchInvoker maskInvoker;
        private readonly bool isFound;

        ///<summary>
        ///Пытается загрузить модуль для детекции масок.
        ///</summary>
        public FaceMaskEstimator(ComputeDevice device)
        {
            var path = FrameworkLocator.FindLibraryPath(Guid.Parse("2C3CA5DE-0BDA-41E5-AF97-8E226BA4E444"));
            if (string.IsNullOrEmpty(path))
            {
                isFound = false;
                return;
            }
            isFound = true;

            var weights = ModelFileLoader3.LoadModelBytes(path, "nn3");

            switch (FrameworkLocator.GetFramework())
            {
                case AnalyseTools.NeuralNetworks.FrameworkType.TensorRT:
                    maskInvoker = new TensorRtMaskInvoker(weights, device);
                    break;
                case AnalyseTools.NeuralNetworks.FrameworkType.Tensorflow:
                    maskInvoker = new TensorflowMaskInvoker(weights, device.Name());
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
                return maskInvoker.Status();
            }
        }

        ///<summary>
        ///Освободить объект
        ///</summary>
        public void Dispose()
        {
            maskInvoker?.Dispose();
        }

        ///<summary>
        ///Вычислить прогнозы наличия масок лиц
        ///</summary>
        ///<param name="images">Список обрабатываемых кадров</param>
        ///<returns>Список предсказаний наличия маски на лице</returns>
        public List<FaceMaskCoverage> EstimateMasks(List<Gardalor.Common.FrameData> images)
        {
            // Cast unboxes each predicted class as FaceMaskCoverage, so a number maps to the enum
            // member with the same value, provided the enum's underlying type matches the element
            // type. ToList materialises one entry per prediction immediately.
            return maskInvoker.PredictClasses(images).Cast<FaceMaskCoverage>().ToList();
        }
    }

}
