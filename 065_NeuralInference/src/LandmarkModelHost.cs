using System;

namespace NeuralInference
{
    /// <summary>
    /// Класс-реализация подключения к Tensorflow для запуска модели ключевых точек лица
    /// </summary>
    internal sealed class LandmarkModelHost : ISingleFloatArrayInvoker, IDisposable
    {
        /// <summary>
        /// The TensorFlow graph is reached through the shared cache.
        /// </summary>
        private readonly SharedModelCache<LandmarkModel> modelCache;

        /// <summary>
        /// Инициализация модели осуществляется через класс обёртку.
        /// </summary>
        public LandmarkModelHost(byte[] weights, string deviceName)
        {
            // The device name selects where the graph is placed.
            modelCache = new SharedModelCache<LandmarkModel>(weights, deviceName);
        }

        /// <summary>
        /// Получить статус загрузки модуля в память
        /// </summary>
        public ModelInvokers.StatusCodes Status() => modelCache.Model.CurrentStatus();

        public void Dispose()
        {
            // Disposing releases the cache entry.
            modelCache.Dispose();
        }

        /// <summary>
        /// Функция предсказаний логитов для изображения
        /// </summary>
        /// <param name="image">Обрабатываемый кадр</param>
        /// <returns>Массив прогнозов</returns>
        public float[] InferEmbedding(Gardalor.Common.FrameData image)
        {
            // Returns the float vector produced by the model for this frame.
            return modelCache.Model.Embed(image);
        }
    }
}
