namespace Capture
{
    /// <summary>
    /// The analyst's settings for the channel (DetectionSensorParams: the stored settings object).
    /// </summary>
    public class ChnAnalyticParams
    {
        public object DetectionSensorParams { get; set; }
    }
}
