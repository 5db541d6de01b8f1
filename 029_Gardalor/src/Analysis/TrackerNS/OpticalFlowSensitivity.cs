namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>Sensitivity of the optical-flow people counter.</summary>
    public enum OpticalFlowSensitivity
    {
        Low,
        Medium,
        High
    }
}
