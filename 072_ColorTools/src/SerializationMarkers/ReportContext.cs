namespace SerializationMarkers
{
    /// <summary>
    /// What a report generator is given besides its settings. No generator in this part reads
    /// anything from it yet.
    /// </summary>
    public class ReportContext
    {
    }
}
