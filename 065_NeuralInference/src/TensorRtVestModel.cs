/*
 * ChunkedOutputModel bound to ModelType.SafetyVestClassifier, taking a native handle and input
 * width and height.
 */
using System;
using AnalyseTools.NeuralNetworks;

namespace NeuralInference
{
    internal class TensorRtVestModel : ChunkedOutputModel
    {
        public TensorRtVestModel(IntPtr handle, int width, int height) 
            : base(ModelType.SafetyVestClassifier, handle, width, height)
        {
        }
    }
}
