using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace NeuralInference
{
    /// <summary>
    /// C#-класс для обращения к SDK brirarel_neural_invokers 
    /// </summary>
    class InferenceSession : IBoxDetector, IDisposable
    {
        ///<summary>
        ///Объект для запуска детекции
        ///</summary>
        private readonly DetectionRunner<QueueMultiBoxModel> detectionRunner;

        ///<summary>
        ///Статус модуля
        ///</summary>
        private readonly ModelInvokers.StatusCodes status;

        /// <summary>
        /// Construction never throws: a failure to build the runner is recorded as InitializeFail
        /// in Status, and detectionRunner stays null.
        /// </summary>
        public InferenceSession(byte[] weights, int deviceIndex)
        {
            try
            {
                // The trailing 1 is passed to DetectionRunner as given; the weights come already
                // decrypted from the caller.
                detectionRunner = new DetectionRunner<QueueMultiBoxModel>(weights, deviceIndex, 1);
                status = ModelInvokers.StatusCodes.Initialized;
            }
            catch (Exception)
            {
                status = ModelInvokers.StatusCodes.InitializeFail;
            }

        }

        ///<summary>
        ///Получить статус загрузки библиотеки
        ///</summary>
        public ModelInvokers.StatusCodes Status() => status;

        ///<summary>
        ///Вычислить прогнозы детекции на кадре
        ///</summary>
        ///<param name="frame">Обрабатываемый кадр</param>
        ///<param name="lowThreshold">Вес отсечения низкой вероятности</param>
        ///<param name="filterThreshold">Вес скора для фильтрации кадра</param>
        ///<returns>Список прогнозов</returns>
        public IReadOnlyList<Detection> DetectWithThresholds(Gardalor.Common.FrameData frame, float lowThreshold, float filterThreshold)
        {
            // Throws NullReferenceException if construction failed, so callers should check Status
            // first.
            return detectionRunner.Detect(frame, lowThreshold, filterThreshold);
        }
        public void Dispose()
        {
            // The null-conditional call is needed because detectionRunner is null after a failed
            // construction.
            detectionRunner?.Dispose();
        }
    }
}
