/*
 * Ties the age classifier model type to the chunked-output base, forwarding handle, batch size and
 * output size unchanged.
 */
namespace NeuralInference
{
    using System;
    using AnalyseTools.NeuralNetworks;

    internal class AgeClassifierModel : ChunkedOutputModel
    {
        public AgeClassifierModel(IntPtr handle, int batchSize, int outputSize) : base(ModelType.AgeClassifier, handle, batchSize, outputSize)
        {
        }
    }
}
