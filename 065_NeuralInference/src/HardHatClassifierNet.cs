
/*
 * Passes 4, the model bytes, the hardware string and 32 by 32 to ScoringModel.
 */
namespace NeuralInference
{
    internal class HardHatClassifierNet : ScoringModel
    {
        public HardHatClassifierNet(byte[] resourceBytes, string walkthroughHardware) 
            : base(4, resourceBytes, walkthroughHardware, 32, 32)
        {
        }
    }
}
