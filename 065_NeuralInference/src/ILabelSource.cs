/*
 * Supplies a read-only ComputeDevice list and, unlike its siblings, is not disposable.
 */
namespace NeuralInference {
    internal interface ILabelSource {
        System.Collections.Generic.IReadOnlyList<ComputeDevice> GetLabels();
    }
}
