namespace NeuralInference {
    /// <summary>
    /// Batch classifier that returns one int per input frame. Status reports the model state.
    /// </summary>
    internal interface IBatchClassifier : System.IDisposable {

        System.Collections.Generic.List<int> ClassifyBatch(System.Collections.Generic.List<ImageTypes.ImageFrame> frames);
        ModelInvokers.StatusCodes Status { get; }
    }
}
