namespace NeuralInference
{
    /// <summary>
    /// Инвертер для tensorflow
    /// </summary>
    internal class LandmarkModel : EmbeddingModel
    {
        /// <summary>
        /// Конструктор инвертера
        /// </summary>
        public LandmarkModel(byte[] graphDefBinary, string prefix)
            : base(14, graphDefBinary, prefix, 96, 96)
        {
        }
    }
}
