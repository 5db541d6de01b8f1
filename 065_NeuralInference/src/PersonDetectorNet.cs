/*
 * DetectorModel built with 21, the bytes, the hardware string and 416 by 416, whose only label is
 * "person".
 */
namespace NeuralInference
{
    internal class PersonDetectorNet : DetectorModel
    {
        public PersonDetectorNet(byte[] resourceBytes, string walkthroughHardware) 
            : base(21, resourceBytes, walkthroughHardware, 416, 416)
        {
            labels = new []{"person"};
        }
    }
}
