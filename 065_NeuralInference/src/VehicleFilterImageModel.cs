/*
 * Embedding model for vehicle filtering, built with a 42 by 42 input size.
 */
namespace NeuralInference
{
    internal class VehicleFilterImageModel : EmbeddingModel
    {
        public VehicleFilterImageModel(byte[] model, string deviceName) : base(18, model, deviceName, 42, 42)
        {
        }
    }
}
