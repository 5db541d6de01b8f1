/*
 * Scoring model for age images, built with a 96 by 96 input size.
 */
namespace NeuralInference
{
    internal class AgeImageModel : ScoringModel
    {
        public AgeImageModel(byte[] model, string deviceName) : base(5, model, deviceName, 96, 96)
        {
        }

    }
}
