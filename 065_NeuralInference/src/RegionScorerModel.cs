using System.Collections.Generic;
using System.Drawing;

namespace NeuralInference
{
    /// <summary>
    /// Класс-реализация подключения к Tensorflow для запуска модели детекции огня
    /// </summary>
    public class RegionScorerModel : IRegionEmbedder, System.IDisposable
    {
        /// <summary>
        /// The native model is reached through the cache; Status and predictions both go through
        /// its Model property.
        /// </summary>
        private readonly SharedModelCache<RegionScorerNative> modelCache;

        /// <summary>
        /// Инициализация модели осуществляется через класс обёртку.
        /// </summary>
        public RegionScorerModel(byte[] weights, string deviceName)
        {
            // Passes the decrypted weights and the device name to the cache.
            modelCache = new SharedModelCache<RegionScorerNative>(weights, deviceName);
        }

        /// <summary>
        /// Функция предсказаний логитов для батча изображений
        /// </summary>
        /// <param name="images">Пакет изображений, фиксированного размера, который подаётся в нейронную сеть.
        /// На данной инверторе это 9
        /// </param>
        /// <param name="rois">Области интереса на кадрах</param>
        /// <returns>Массив прогнозов</returns>
        public float[] EmbedRegions(List<Gardalor.Common.FrameData> images, List<Rectangle> rois)
        {
            // Returns null when images.Count is not 9.
            return modelCache.Model.RunPatches(images, rois);
        }

        /// <summary>
        /// Получить статус загрузки модуля в память
        /// </summary>
        public ModelInvokers.StatusCodes Status() => modelCache.Model.CurrentStatus();

        public void Dispose()
        {
            // Releases the cache; this class holds no other resources.
            modelCache.Dispose();
        }
    }
}
