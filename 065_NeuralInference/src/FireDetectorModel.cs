using System.Collections.Generic;
using System.Drawing;

namespace NeuralInference
{
    /// <summary>
    /// Класс-реализация подключения к TensorRT для запуска модели детекции огня
    /// </summary>
    public class FireDetectorModel : IRegionEmbedder, System.IDisposable
    {
        /// <summary>
        /// Declared with a fixed batch of 9 to match the fire model's input.
        /// </summary>
        private readonly FixedLengthEmbedder<FireDetectorOutput> embedder;

        /// <summary>
        /// Инициализация модели осуществляется через класс обёртку.
        /// </summary>
        public FireDetectorModel(byte[] weights, int deviceIndex)
        {
            // Exceptions from construction escape, unlike in the other TensorRT hosts.
            embedder = new FixedLengthEmbedder<FireDetectorOutput>(weights, deviceIndex, 9);
        }

        /// <summary>
        /// Функция предсказаний логитов для батча изображений
        /// </summary>
        /// <param name="images">Пакет изображений, фиксированного размера, который подаётся в нейронную сеть.
        /// </param>
        /// <param name="rois">Для совместимости в целом для всех инверторов
        /// используется этот параметр, но в данном инвертере он не используется
        /// </param>
        /// <returns>Массив прогнозов</returns>
        public float[] EmbedRegions(List<Gardalor.Common.FrameData> images, List<Rectangle> rois)
        {
            // rois are not passed on; only the images reach the model.
            return embedder.Embed(images);
        }

        /// <summary>
        /// Получить статус загрузки модуля в память
        /// </summary>
        public ModelInvokers.StatusCodes Status() => ModelInvokers.StatusCodes.Initialized;

        public void Dispose()
        {
            // No null check is needed, because a failed constructor leaves no object to dispose.
            embedder.Dispose();
        }
    }
}
