using AnalyseTools.NeuralNetworks;

namespace NeuralInference
{
    /// <summary>
    /// Инвертер для TensorRt
    /// </summary>
    internal class LandmarkNetwork : ChunkedOutputModel
    {
        /// <summary>
        /// Конструктор инвертера
        /// </summary>
        public LandmarkNetwork(System.IntPtr pModel, int maxCount, int shareIndex)
            : base(ModelType.FaceLandmarksLight, pModel, maxCount, shareIndex)
        {
        }
    }
}
