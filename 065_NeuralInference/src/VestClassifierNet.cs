
/*
 * Passes 25, the model bytes, the hardware string and 96 by 96 to ScoringModel.
 */
namespace NeuralInference
{
    internal class VestClassifierNet : ScoringModel
    {
        public VestClassifierNet(byte[] resourceBytes, string walkthroughHardware) 
            : base(25, resourceBytes, walkthroughHardware, 96, 96)
        {
        }
    }
}
