/*
 * ChunkedOutputModel bound to ModelType.HardHatClassifier, taking a native handle and input width
 * and height.
 */
using System;
using AnalyseTools.NeuralNetworks;

namespace NeuralInference
{
    internal class TensorRtHardHatModel : ChunkedOutputModel
    {
        public TensorRtHardHatModel(IntPtr handle, int width, int height) 
            : base(ModelType.HardHatClassifier, handle, width, height)
        {
        }
    }
}
