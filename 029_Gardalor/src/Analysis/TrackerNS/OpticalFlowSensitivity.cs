namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>Sensitivity of the optical-flow people counter.</summary>
    public enum OpticalFlowSensitivity
    {
        Low,
        Medium,
        High,
        // The optical-flow counter's five levels (051 SensitivityMapper): Min < Low < Default < Medium < Max.
        Min,
        Default,
        Max
    }
}
