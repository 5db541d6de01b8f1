/*
 * Ties the vehicle filter model type to the chunked-output base, forwarding handle, batch size and
 * output size unchanged.
 */
namespace NeuralInference
{
    using System;
    using AnalyseTools.NeuralNetworks;

    internal class VehicleFilterModel : ChunkedOutputModel
    {
        public VehicleFilterModel(IntPtr handle, int batchSize, int outputSize) : base(ModelType.VehicleFilter, handle, batchSize, outputSize)
        {
        }
    }
}
