namespace AnalyseTools.NeuralNetworks.Invokers.FaceComplete.Mask
{
    public enum FaceMaskCoverage
    {
        /// <summary>
        /// NoMask is zero and thus the default.
        /// </summary>
        NoMask = 0,
        FullFaceMask = 1,
        HalfFaceMask = 2,
        // Mask worn under the chin; the mask detector counts it as no mask.
        UnderChin = 3
    }
}
