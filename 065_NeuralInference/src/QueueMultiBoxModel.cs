/*
 * DetectorBase for ModelType.QueueMultiBox3Processor over an existing native handle and size, with
 * "person" as its only label.
 */
using System;
using AnalyseTools.NeuralNetworks;

namespace NeuralInference
{
    internal class QueueMultiBoxModel : DetectorBase
    {
        public QueueMultiBoxModel(IntPtr handle, int width, int height) 
            : base(ModelType.QueueMultiBox3Processor, handle, width, height)
        {
            labels = new[] {"person"};
        }
    }
}
